/*
 * Decides whether an alert message should be dropped before alert handling. It looks up the
 * message's vendor and answers true only when that vendor's external id equals
 * BralatraConstants.TorviDexKey, ignoring case, and the message's event type is in a fixed list.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.AOP;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.ExternalParties;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Vendors;

namespace BL.Parsing.Extensions.EventToAlertHandlerFilter
{
    public class EventToAlertHandlerFilterBralatra : IEventToAlertHandlerFilter
    {
        private readonly IVendorsDal _vendorsDal;


        public EventToAlertHandlerFilterBralatra(IVendorsDal vendorsDal)
        {
            _vendorsDal = vendorsDal;
        }

        /// <summary>
        /// Gets the list of events that would be filtered
        /// </summary>
        private static List<EHCP_EVENT> GetEventsToFilter()
        {
            // A new list is built on every call, so callers can't change the filter set.
            return new List<EHCP_EVENT>
            {
                EHCP_EVENT.AUTO_TEST,
                EHCP_EVENT.COMMAND_EXECUTE,
                EHCP_EVENT.COMMAND_RESPONSE,
                EHCP_EVENT.CP_GetInputImageByCamId_Request,
                EHCP_EVENT.NOTICE_CID_STATUS,
                EHCP_EVENT.SENSOR_ACTIVITY_PENDANT_REQ,
                EHCP_EVENT.SENSOR_ACTIVITY_PHONE_REQ,
                EHCP_EVENT.SENSOR_ACTIVITY_PENDANT_NO_ACK_REQ,
                EHCP_EVENT.SENSOR_ACTIVITY_PHONE_NO_ACK_REQ,
                EHCP_EVENT.SENSOR_ACTIVITY_PENDRNT_CONF_UPDATE,
                EHCP_EVENT.SENSOR_ACTIVITY_PHONE_CONF_UPDATE
            };
        }

        [SuppressExceptionOnError]
        public bool IsNeedToFilter(IAlertMsg alertMsg)
        {
            // A vendor that isn't found falls through to false, so messages from unknown vendors
            // are never filtered.
            var vendor = _vendorsDal.GetVendor(alertMsg.VendorId, false);
            // Case-insensitive match, so "ABC" and "abc" count as the same vendor key.
            if (vendor != null && string.Equals(vendor.VendorExternalId,
                    BralatraConstants.TorviDexKey, StringComparison.InvariantCultureIgnoreCase))
            {
                // Any event type outside the list returns false even for this vendor.
                if (GetEventsToFilter().Contains(alertMsg.SpecificEvent.ehcpEvent))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
