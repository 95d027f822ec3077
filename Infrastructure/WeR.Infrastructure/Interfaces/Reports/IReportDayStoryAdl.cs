/*
 * Reads a patient's day-story inputs: the device list, and for a date range the out-of-home
 * records, PoSA data and raw activities. Only the raw-activity read also takes a panel id.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Panel;

namespace WeR.Infrastructure.Interfaces.Reports
{
    public interface IReportDayStoryAdl
    {
        List<IDayStoryDeviceData> GetDevices(int patientId);
        List<IOutOfHomeRecord> GetOutOfHome(int patientId, DateTime fromDate, DateTime tillDate);
        List<IPanelPoSABaseDataAdl> GetPoSA(int patientId, DateTime fromDate, DateTime tillDate);
        List<IRawActivityRecord> GetRawActivities(int patientId, DateTime fromDate, DateTime tillDate, int panelId);
    }
}
