namespace WeR.Infrastructure.Interfaces.ConfigurationFileCreation
{
    /// <summary>
    /// A dialer setting of a panel configuration file, by the number the panel gives it.
    /// </summary>
    public enum AdlConfigFileDialerProtocolTypeEnum
    {

    }
}
