/*
 * A status snapshot kept by the monitoring handler, whose [Notify] properties carry session count,
 * main alert text, state, severity and alert data, and whose CompareTo ranks two snapshots by
 * these fields in a fixed priority.
 */
using System;

using WeR.Infrastructure.Interfaces.Desktop;
using WeR.Infrastructure.Enums.Desktop;
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Observers.Network;
using WeR.Infrastructure.SystemConstants;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Observers;

using static WeR.Infrastructure.Helpers.MainAlertModel;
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

            /// <summary>
            /// Each field yields -1, 0 or 1, and a positive result means this snapshot ranks
            /// higher. When severities differ, CAT_RED wins, CAT_YELLOW beats only CAT_GREEN, and
            /// any other case gives -1. A lower iSysState ranks higher, while a higher iAlrtNum
            /// ranks higher.
            /// </summary>
            public int CompareTo(SystemStatus obj)
            {
                // Must have the same Severity
                int severityOrder = Severity == obj.Severity ? 0 : ((Severity == StatusSeveritiesEnum.CAT_RED || (Severity == StatusSeveritiesEnum.CAT_YELLOW && obj.Severity == StatusSeveritiesEnum.CAT_GREEN)) ? 1 : -1);

                // Check for State
                int stateOrder = iSysState == obj.iSysState ? 0 : ((iSysState < obj.iSysState) ? 1 : -1);

                // Check for equals main alert
                int mainAlertOrder = Math.Sign(string.CompareOrdinal(mainAlrt, obj.mainAlrt));

                // Check for same Alert Num
                int alertNumOrder = iAlrtNum == obj.iAlrtNum ? 0 : ((iAlrtNum > obj.iAlrtNum) ? 1 : -1);

                // Check for same Alert
                int alertOrder = alert.CompareTo(obj.alert);

                // The first nonzero result decides, so severity outweighs the rest: a CAT_YELLOW
                // with state 1 against a CAT_GREEN with state 0 gives 1 before state is looked at.
                return severityOrder != 0 ? severityOrder
                    : stateOrder != 0 ? stateOrder
                    : mainAlertOrder != 0 ? mainAlertOrder
                    : alertNumOrder != 0 ? alertNumOrder
                    : alertOrder;
            }
        }
        #endregion
        #endregion

    }
}
