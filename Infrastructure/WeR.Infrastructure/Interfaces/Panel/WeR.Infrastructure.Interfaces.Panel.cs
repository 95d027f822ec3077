// Types of WeR.Infrastructure.Interfaces.Panel that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Declares no members, so it serves only as a type key; implementing it adds nothing to a
    /// class's surface.
    /// </summary>
    public interface IActivityProcessPanelListBulkGroup
    {
    }

    public interface IAlertPanelDetails
    {
    }

    public interface IBasePanelBatchSearchResult
    {
    }

    public interface IEHCP_PANEL_TEST_MODE_STATUS
    {
    }

    public interface IFreePanelInfo
    {
    }

    public interface IPanelBatchFileDataAttribute
    {
    }

    public interface IPanelBatchFileDataConfigurationFile
    {
    }

    public interface IPanelBatchFileDataRsu
    {
    }

    /// <summary>
    /// An empty interface like the others here: a value typed by it exposes nothing without a cast.
    /// </summary>
    public interface IPanelEndPointDataAccess
    {
    }

    public interface IPanelFileSaveResult
    {
    }

    public interface IPanelListBulkGroup
    {
    }

    public interface IPanelsDetailsSearchResult
    {
    }

    /// <summary>
    /// Empty as well; it does not extend the search result interface above.
    /// </summary>
    public interface IPanelsDetailsSearchResultPanelData
    {
    }
}
