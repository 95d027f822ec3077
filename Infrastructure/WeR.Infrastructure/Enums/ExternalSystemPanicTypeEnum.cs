namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The kind of a PERS panic, its number the first four digits of the OpAct code.
    /// </summary>
    public enum ExternalSystemPanicTypeEnum
    {
        Panic = 1,
        Emergency = 2,
        Cancel = 3
    }
}
