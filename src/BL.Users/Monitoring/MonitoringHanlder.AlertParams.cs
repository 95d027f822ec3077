/*
 * Exposes the nested Alert class's description, three text parameters, session id and sub-status
 * group id as read-write properties that pass straight through to its fields.
 */
using WeR.Infrastructure.Interfaces.Monitoring;
using ADLResources;
using LORRITOR.Zeus.Core.Model;
using Newtonsoft.Json.Linq;
using WeR.Infrastructure.Interfaces.Users.User;
using System.Collections.Concurrent;
using static System.Net.Mime.MediaTypeNames;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {
        private partial class Alert
        {
            /// <summary>
            /// Each accessor reads or writes its field directly with no checks or conversion, so a
            /// null or empty value is stored as given.
            /// </summary>
            public string sAlrtDescription { get => alertDescription; set => alertDescription = value; }
            public string Param1 { get => param1; set => param1 = value; }
            public string Param2 { get => param2; set => param2 = value; }
            public string Param3 { get => param3; set => param3 = value; }
            public int iAlrtSessionId { get => alertSessionId; set => alertSessionId = value; }
            public int iSubStsGrpId { get => subStatusGroupId; set => subStatusGroupId = value; }
        }

    }
}
