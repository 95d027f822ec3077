namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// What a panel-groups message asks to check for its range of panels.
    /// </summary>
    public enum PanelGroupsPayloadTypesEnum
    {
        PanelOfline,
        PairedDeviceOffline
    }
}
