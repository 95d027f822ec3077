namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The result of a remote software update batch.
    /// </summary>
    public interface IPanelCommandManagerStateHandleResultItemRsu : IPanelCommandManagerStateHandleResultItem
    {

    }
}
