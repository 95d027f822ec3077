namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The kind of panel a message came from.
    /// </summary>
    public enum PanelDeviceTypes
    {
        UndefinedIsNotAllowed,
        ISRAEL,
        EB_panel,
        InteractiveIcon,
        GSM,
        LTE
    }
}
