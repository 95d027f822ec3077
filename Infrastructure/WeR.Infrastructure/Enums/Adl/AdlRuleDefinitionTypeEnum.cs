namespace WeR.Infrastructure.Enums.Adl
{
    /// <summary>
    /// Where a panel's rule (alert configuration) came from.
    /// </summary>
    public enum AdlRuleDefinitionTypeEnum
    {
        PanelCreation
    }
}
