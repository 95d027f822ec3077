namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The kind of an alert reported by hand.
    /// </summary>
    public enum ManualAlertType
    {
        Sick,
        TechGeneral,
        TechDevice
    }
}
