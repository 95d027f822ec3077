namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Where a batch job stands.
    /// </summary>
    public enum BatchFileStateDataConditionMatchResultTypesEnum
    {
        InProgress,
        Complete,
        CompleteWithErrors
    }
}
