using System;
using System.Collections.Generic;
using WeR.Infrastructure.Entites.Monitoring;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.Monitoring;

namespace WeR.DataAccess.QueueMonitoring
{
    public class MonitoringDataAccess : IMonitoringDataAccess
    {
        public IEnumerable<MonitoringResidentDTO> GetMonitoring(int userId, int vendorId, bool? enableActiveService, string servicePackagesFilter, List<PanelDeviceTypes> panelTypeFilter) => throw new NotImplementedException();
    }
}
