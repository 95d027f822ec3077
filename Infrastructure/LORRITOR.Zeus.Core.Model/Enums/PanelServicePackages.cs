namespace LORRITOR.Zeus.Core.Model.Enums
{
    /// <summary>
    /// The service package of a panel.
    /// </summary>
    public enum PanelServicePackages
    {
        UndefinedIsNotAllowed,
        ActivityLevel,
        Analytics,
        Express,
        MoveAlert,
        Pers,
        Pro
    }
}
