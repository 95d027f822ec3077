/*
 * Exposes an alert's close code, info text, closing user, location, event code and base device
 * type as read-write properties, each passing values straight to and from a field with no checks.
 */
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.Monitoring;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {

        private partial class Alert
        {
            public string sAlertCloseCode
            {
                get { return closeCode; }
                set { closeCode = value; }
            }

            public string sAlertInfo
            {
                get { return alertInfo; }
                set { alertInfo = value; }
            }

            /// <summary>
            /// Setting this overwrites closingUser itself rather than keeping a separate value.
            /// </summary>
            public string overrideClosingUser { get => closingUser; set => closingUser = value; }
            public LocationDetails Location { get => location; set => location = value; }
            /// <summary>
            /// Null is stored as given.
            /// </summary>
            public int? EventCode { get => eventCode; set => eventCode = value; }
            public int? baseDeviceType { get => baseDeviceTypeId; set => baseDeviceTypeId = value; }
        }
    }
}
