namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The device family an alert is raised for.
    /// </summary>
    public enum AlertDeviceFamily
    {
        ControlPanel,
        OnOff
    }
}
