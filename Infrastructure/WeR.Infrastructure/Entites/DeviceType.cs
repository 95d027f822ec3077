namespace WeR.Infrastructure.Entites
{
    /// <summary>
    /// The type of a device installed on a panel, as the panel's state lists it.
    /// </summary>
    public enum DeviceType
    {
        Panel,
        PanelInternal,
        IPCamera,
        IPD500,
        OnVifCamera,
        Speaker
    }
}
