using System;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports;

namespace BL.Settings.Adl
{
    public class ReportDayStoryAdl : IReportDayStoryAdl
    {
        public List<IDayStoryDeviceData> GetDevices(int patientId) => throw new NotImplementedException();
        public List<IOutOfHomeRecord> GetOutOfHome(int patientId, DateTime fromDate, DateTime tillDate) => throw new NotImplementedException();
        public List<IPanelPoSABaseDataAdl> GetPoSA(int patientId, DateTime fromDate, DateTime tillDate) => throw new NotImplementedException();
        public List<IRawActivityRecord> GetRawActivities(int patientId, DateTime fromDate, DateTime tillDate, int panelId) => throw new NotImplementedException();
    }
}
