namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The version of a panel.
    /// </summary>
    public interface IPanelInformationRecordPanelVersion
    {
        int Major { get; set; }
        int Minor { get; set; }
        int Micro { get; set; }
        int MemoryMap { get; set; }
    }
}
