/*
 * Checks whether a panel, found by serial number, can be registered, by mapping the first row of a
 * validation query to a response code.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.JsonEntities;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Panels;

namespace BL.Devices
{
    public class PanelRegistration : IPanelRegistration
    {
        private IPanelsDataManager _panelsDataManager;
        private static readonly Logger Logger = new Logger(typeof(PanelRegistration), WeRLogicalUnit.Panel);

        /// <summary>
        /// Resolved from the IoC container on first use and cached in the field.
        /// </summary>
        private IPanelsDataManager PanelsDataManager
        {
            get { return _panelsDataManager ?? (_panelsDataManager = IocManager.Instance.Resolve<IPanelsDataManager>()); }
        }

        public ResponseCode IsPanelReadyForRegistration(string panelSerialNumber)
        {
            try
            {
                Logger.Info(nameof(IsPanelReadyForRegistration), panelSerialNumber);
                var ds = PanelsDataManager.PanelRegistrationValidationData(panelSerialNumber);
                var row = ds.Rows.Count > 0 ? ds.Rows[0] : null;
                // Checks run in this order, and the first failing one decides the result: a
                // connected, unsuspended panel with a RegistrationDate yields
                // PanelAlreadyRegistered, while an offline panel yields PanelIsOffline whatever
                // its other flags are.
                if (row == null || (int)row["PanelExists"] == 0)
                {
                    return ResponseCode.PanelNotFound;
                }
                if (!(bool)row["PanelConnected"])
                {
                    return ResponseCode.PanelIsOffline;
                }
                if ((bool)row["IsSuspended"])
                {
                    return ResponseCode.PanelSuspended;
                }
                if (!row.IsNull("RegistrationDate"))
                {
                    return ResponseCode.PanelAlreadyRegistered;
                }
                return ResponseCode.Success;
            }
            catch (Exception ex)
            {
                // Any failure, including a column holding an unexpected type or DBNull, is logged
                // and reported as GenericError rather than thrown.
                Logger.Error(ex, nameof(IsPanelReadyForRegistration));
                return ResponseCode.GenericError;
            }
        }
    }
}
