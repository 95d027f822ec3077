namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The state of the panel's pairing (registration) window.
    /// </summary>
    public enum PanelInformationRecordActionEnum
    {
        Closed = 0,
        Open = 1,
        Remaining = 2
    }
}
