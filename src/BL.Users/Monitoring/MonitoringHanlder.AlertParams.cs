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
            public string sAlrtDescription { get => alertDescription; set => alertDescription = value; }
            public string Param1 { get => alertDescription2; set => alertDescription2 = value; }
            public string Param2 { get => alertSource; set => alertSource = value; }
            public string Param3 { get => alertNotes; set => alertNotes = value; }
            public int iAlrtSessionId { get => alertSeverity; set => alertSeverity = value; }
            public int iSubStsGrpId { get => alertCategory; set => alertCategory = value; }
        }

    }
}
