/*
 * Reports whether location services are enabled for MobileApplicationLocationStatus events and
 * passes the state's database string back through the out parameter. The device data manager is
 * only handed to the base class constructor.
 */
using System;
using LORRITOR.Zeus.Core.Model.Common;
using BL.Parsing.ServerEvents;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Interfaces.ServerEvent;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Utils.Logging;

namespace BL.Parsing
{
    public class MobileLocationServicesStatusSpecificEventHandler : MobileApplicationStatusEventBase
    {
        public MobileLocationServicesStatusSpecificEventHandler(IDevicesDataManagerAdl devicesDataManagerAdl) : base(devicesDataManagerAdl)
        {
        }

        #region Overrides of MobileApplicationStatusEventBase

        public override bool ShouldRun(ServerEventTypesEnum eventType)
        {
            try
            {
                return eventType == ServerEventTypesEnum.MobileApplicationLocationStatus;
            }
            catch (Exception exc)
            {
                LogWriter.MtLogError(exc);
            }

            return false;
        }

        /// <summary>
        /// status starts as null so the out parameter is set on every path, and a failed cast
        /// leaves it null and returns false. Only LocationStatusTypes.Enables returns true. Any
        /// other state still fills status with its database string and returns false.
        /// </summary>
        public override bool HandleSpecificEvent(IServerEvent serverEvent, out string status)
        {
            status = null;

            try
            {
                var locationServicesStatus = ((IMobileApplicationLocationStatusServerEvent)serverEvent).LocationsServicesStatus;
                status = locationServicesStatus.ToDbString();
                return locationServicesStatus == LocationStatusTypes.Enables;
            }
            catch (Exception exc)
            {
                LogWriter.MtLogError(exc);
            }

            return false;
        }
        #endregion
    }
}
