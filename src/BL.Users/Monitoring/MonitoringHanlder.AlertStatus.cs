/*
 * Adds properties to the nested Alert class that pass straight through to its fields, so a value
 * set under one of these names is read back unchanged.
 */
using System;
using System.Collections.Concurrent;
using LORRITOR.Zeus.Core.Model;
using WeR.Infrastructure.Control;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Exceptions;
using WeR.Infrastructure.Gateways;
using WeR.Infrastructure.Interfaces.Monitoring;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {
        #region Private Classes
        private partial class Alert
        {
            public int iAlrtGrpId { get { return alertGroupId; } set { alertGroupId = value; } }
            public int iAlrtType { get { return alertType; } set { alertType = value; } }
            /// <summary>
            /// Backs a different field than the integer iAlrtType, so setting one of the two leaves
            /// the other as it was.
            /// </summary>
            public E_AlertType AlertSubType { get { return alertEventType; } set { alertEventType = value; } }
            public string sAlrtType { get { return alertTypeText; } set { alertTypeText = value; } }
            public int iAlrtState { get { return alertState; } set { alertState = value; } }
            /// <summary>
            /// Stores the DateTime exactly as given, with no time-zone conversion.
            /// </summary>
            public DateTime dAlrtStatusDateTime { get { return alertDate; } set { alertDate = value; } }
        }
        #endregion
    }
}
