namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The database form of a batch file kind.
    /// </summary>
    public static class PanelBatchFileCommandTypeEnumExtensions
    {
        public static string ToDbString(this PanelBatchFileCommandTypeEnum value)
        {
            return value.ToString();
        }
    }
}
