using System;

using ElraRa.Infrastructure.Interfaces.Desktop;
using ElraRa.Infrastructure.Enums.Desktop;
using ElraRa.Infrastructure.Interfaces.Monitoring;
using ElraRa.Infrastructure.Observers.Network;
using ElraRa.Infrastructure.SystemConstants;
using ElraRa.Infrastructure.Enums;
using ElraRa.Infrastructure.Observers;

using static ElraRa.Infrastructure.Helpers.MainAlertModel;
using System.Linq.Expressions;

using Newtonsoft.Json;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {
        #region SystemStatus definition
        #region Private definitios
        partial class SystemStatus : IComparable<SystemStatus>
        {
            [Notify]
            public int iActvSession { get; set; }

            [Notify]
            public string mainAlrt { get; set; }
            [Notify]
            public int iSysState { get; set; }
            [Notify]
            public StatusSeveritiesEnum Severity { get; set; }
            [Notify]
            public int iAlrtNum { get; set; }
            [Notify]
            public Alert alert { get; set; }

            public int CompareTo(SystemStatus obj)
            {
                // Must have the same Severity
                int severityIsEquals = Severity == obj.Severity ? 0 : ((Severity == StatusSeveritiesEnum.CAT_RED || (Severity == StatusSeveritiesEnum.CAT_YELLOW && obj.Severity == StatusSeveritiesEnum.CAT_GREEN)) ? 1 : -1);

                // Check for State
                int stateIsEquals = iSysState == obj.iSysState ? 0 : ((iSysState < obj.iSysState) ? 1 : -1);

                // Check for equals main alert
                int gatewayIsEquals = string.Equals(mainAlrt, obj.mainAlrt) ? 0 : 1;

                // Check for same Alert Num
                int alertNumIsEquals = iAlrtNum == obj.iAlrtNum ? 0 : ((iAlrtNum > obj.iAlrtNum) ? 1 : -1);

                // Check for same Alert
                int alertIsEquals = alert.CompareTo(obj.alert);

                return severityIsEquals + stateIsEquals + gatewayIsEquals + alertNumIsEquals + alertIsEquals;
            }
        }
        #endregion
        #endregion

    }
}
