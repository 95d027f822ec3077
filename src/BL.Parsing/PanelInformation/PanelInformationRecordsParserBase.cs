using LORRITOR.Zeus.Core.Model.Ioc;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Notifies;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.States;

namespace BL.Parsing.PanelInformation
{
    /// <summary>
    /// Base class for all panel information records parsers
    /// </summary>
    /// <typeparam name="TRawData">The type of the raw data.</typeparam>
    public abstract class PanelInformationRecordsParserBase<TRawData>
        : IPanelInformationRecordsParser
        where TRawData : PanelInformationRecordsRawDataBase
    {
        #region Protected properties
        /// <summary>
        /// Panels data manager
        /// </summary>
        protected readonly IPanelsDataManagerAdl PanelsDataManagerAdl;

        /// <summary>
        /// Adl panel handler
        /// </summary>
        protected readonly IAdlPanelHandler AdlPanelHandler;

        /// <summary>
        /// Devices data manager
        /// </summary>
        protected readonly IDevicesDataManagerAdl DevicesDataManager;

        /// <summary>
        /// Managed states data manager
        /// </summary>
        protected readonly IStatesDataManager StatesDataManager;

        /// <summary>
        /// The notify panel message arrived handler
        /// </summary>
        protected readonly INotifyPanelMessageArrivedHandler NotifyPanelMessageArrivedHandler;

        /// <summary>
        /// The batch file manager
        /// </summary>
        protected readonly IBatchFileManager BatchFileManager;
        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelInformationRecordsParserBase{TRawData}" /> class.
        /// </summary>
        /// <param name="panelsDataManagerAdl">The panels data manager adl.</param>
        /// <param name="adlPanelHandler">The adl panel handler.</param>
        /// <param name="devicesDataManager">The devices data manager.</param>
        /// <param name="statesDataManager">The states data manager.</param>
        /// <param name="notifyPanelMessageArrivedHandler">The notify panel message arrived handler.</param>
        /// <param name="batchFileManager">batch file manager</param>
        protected PanelInformationRecordsParserBase(
            IPanelsDataManagerAdl panelsDataManagerAdl,
            IAdlPanelHandler adlPanelHandler,
            IDevicesDataManagerAdl devicesDataManager,
            IStatesDataManager statesDataManager,
            INotifyPanelMessageArrivedHandler notifyPanelMessageArrivedHandler,
            IBatchFileManager batchFileManager)
        {
            // The base class does not use these dependencies itself; they are kept for derived
            // ParseInternal implementations, and none are null-checked. Logger is a field
            // initializer, so it is already set before this body runs, although it is declared
            // further down. Parse passes null to ParseInternal when the raw data is not a
            // TRawData, so the caller must pair each raw data type with its matching parser.
            PanelsDataManagerAdl = panelsDataManagerAdl;
            AdlPanelHandler = adlPanelHandler;
            DevicesDataManager = devicesDataManager;
            StatesDataManager = statesDataManager;
            NotifyPanelMessageArrivedHandler = notifyPanelMessageArrivedHandler;
            BatchFileManager = batchFileManager;
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Parses the specified raw data.
        /// </summary>
        /// <param name="rawData">The raw data.</param>
        /// <returns></returns>
        public IPanelInformationRecords Parse(
            PanelInformationRecordsRawDataBase rawData)
        {
            //Invoke relevant parser to parse raw data
            return ParseInternal(rawData as TRawData);
        }
        #endregion

        #region Protected functions

        /// <summary>
        /// Abstract parsing function
        /// </summary>
        /// <param name="rawData">rawData</param>
        /// <returns>Parsed data</returns>
        protected abstract IPanelInformationRecords ParseInternal(TRawData rawData);
        #endregion

        #region Protected properties

        /// <summary>
        /// Logger
        /// </summary>
        protected Logger Logger = new Logger(typeof(IPanelInformationRecordsParser), WeRLogicalUnit.Parsing);
        #endregion
    }
}
