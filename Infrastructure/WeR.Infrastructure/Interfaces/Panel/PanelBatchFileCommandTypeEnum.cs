namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The kind of a batch file sent to a panel.
    /// </summary>
    public enum PanelBatchFileCommandTypeEnum
    {
        Command,
        ConfigurationFile,
        RSU,
        Rsu
    }
}
