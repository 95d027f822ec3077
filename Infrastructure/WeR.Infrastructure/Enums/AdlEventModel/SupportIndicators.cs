namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The support indications of a panel's production information (bit flags).
    /// </summary>
    [System.Flags]
    public enum SupportIndicators
    {
        None = 0
    }
}
