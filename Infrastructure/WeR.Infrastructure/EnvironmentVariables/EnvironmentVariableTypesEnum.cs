namespace WeR.Infrastructure.EnvironmentVariables
{
    /// <summary>
    /// The settings read through <see cref="WeR.Infrastructure.Configuration.ConfigurationReaderHandler"/>; each is read under its own name.
    /// </summary>
    public enum EnvironmentVariableTypesEnum
    {
        Configuration,
        SendAlertsToEventUploader,
        EupDlls
    }
}
