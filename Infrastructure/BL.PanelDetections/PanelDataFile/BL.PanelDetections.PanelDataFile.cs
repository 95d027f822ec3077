// Types of BL.PanelDetections.PanelDataFile that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Notification.Filter;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Panel.BatchCommandHandler;

namespace BL.PanelDetections.PanelDataFile
{
    /// <summary>
    /// The class name carries a _RESULT suffix that its interface IEHCP_PANEL_TEST_MODE_STATUS
    /// lacks.
    /// </summary>
    public class EHCP_PANEL_TEST_MODE_STATUS_RESULT : IEHCP_PANEL_TEST_MODE_STATUS
    {
    }

    public class PanelDataFileHandler : IPanelDataFileHandler
    {
    }

    public class PanelFileSaveResult : IPanelFileSaveResult
    {
    }

    public class PanelSearchFilter : IPanelSearchFilter
    {
    }

    /// <summary>
    /// The search result and its panel-data type are two separate classes, each bound to its own
    /// interface, with no reference between them.
    /// </summary>
    public class PanelsDetailsSearchResult : IPanelsDetailsSearchResult
    {
    }

    public class PanelsDetailsSearchResultPanelData : IPanelsDetailsSearchResultPanelData
    {
    }
}
