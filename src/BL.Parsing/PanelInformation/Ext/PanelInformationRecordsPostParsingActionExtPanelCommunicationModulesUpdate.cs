using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.PanelInformation.Ext;

namespace BL.Parsing.PanelInformation.Ext
{
    /// <summary>
    /// Action for panel communication modules updates
    /// </summary>
    public class PanelInformationRecordsPostParsingActionExtPanelCommunicationModulesUpdate :
        IPanelInformationRecordsPostParsingActionExt
    {
        #region Private fields
        /// <summary>
        /// Panel handler instance
        /// </summary>
        private readonly IAdlPanelHandler _panelHandler;
        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelInformationRecordsPostParsingActionExtPanelCommunicationModulesUpdate"/> class.
        /// </summary>
        /// <param name="panelHandler">The panel handler.</param>
        public PanelInformationRecordsPostParsingActionExtPanelCommunicationModulesUpdate(
            IAdlPanelHandler panelHandler)
        {
            _panelHandler = panelHandler;
        }
        #endregion

        #region Public functions
        
        /// <summary>
        /// Handles the specified panel information records.
        /// </summary>
        /// <param name="panelInformationRecords">The panel information records.</param>
        public void Handle(IPanelInformationRecords panelInformationRecords)
        {
            #region Validation

            // A missing configuration or module list skips the update entirely and leaves
            // endpoints as they are. An empty but non-null module list is still passed on.
            if (panelInformationRecords.PanelConfiguration == null ||
                panelInformationRecords.PanelConfiguration.CommunicationModules == null)
            {
                return;
            }
            #endregion
            
            // Endpoints are updated for this record set's Account from the parsed communication
            // modules.
            _panelHandler.UpdateEndPointsByPanelCommunicationModule(
                panelInformationRecords.Account,
                panelInformationRecords.PanelConfiguration.CommunicationModules);
        }
        #endregion
    }
}
