namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The result of a configuration file batch.
    /// </summary>
    public interface IPanelCommandManagerStateHandleResultItemConfigurationFile : IPanelCommandManagerStateHandleResultItem
    {

    }
}
