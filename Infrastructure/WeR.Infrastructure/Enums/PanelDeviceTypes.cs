namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The kinds of panel.
    /// </summary>
    public enum PanelDeviceTypes
    {
        UndefinedIsNotAllowed,
        EB_panel,
        GSM,
        ISRAEL,
        InteractiveIcon,
        LTE
    }
}
