namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The kind of a batch file sent to a panel.
    /// </summary>
    public enum PanelBatchFileCommandTypeEnum
    {
        Command,
        ConfigurationFile,
        /// <summary>A remote software update; Rsu is the same kind under the name the registrations use.</summary>
        RSU,
        Rsu = RSU
    }
}
