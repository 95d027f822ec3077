using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ServiceBroker.Infrastructure.Dto;
using BL.Analysis.ProcessTypes;
using Business.Analysis;
using ServiceBroker.Infrastructure.Enums;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Interfaces.Panel;
using Adl.Tests.Infrastructure;
using Xunit;

namespace Adl.Tests.Analysis
{
    /// <summary>
    /// ProcessId 29: the daily pattern of each panel's devices, hour by hour, from the actions since the job's activities.
    /// </summary>
    [Collection("IocManager.Instance")]
    public class DailyPatternJobTests
    {
        /// <summary>The panels' data that the job reads: the one panel of the range; the finished jobs are kept.</summary>
        public class Panels : DispatchProxy
        {
            public readonly List<int> Finished = new List<int>();

            protected override object Invoke(MethodInfo method, object[] args)
            {
                switch (method.Name)
                {
                    case nameof(IPanelsDataManagerAdl.GetPanelIdsList):
                    case nameof(IPanelsDataManagerAdl.GetPanelIdsListByActivitiesRange):
                        return new[] { (int)args[0] };
                    case nameof(IPanelsDataManagerAdl.UpdatePanelActivityProcessJobFinished):
                        Finished.Add((int)args[0]);
                        return null;
                    default:
                        throw new NotSupportedException(method.Name);
                }
            }
        }

        private class Job : IAnalyzerPanelGroupsServerMessagePayload
        {
            public ServerMessageHeader Header { get; set; }
            public int ProcessId { get; set; }
            public int StartPanelId { get; set; }
            public int EndPanelId { get; set; }
            public int StartActivityId { get; set; }
            public int EndActivityId { get; set; }
            public int TaskId { get; set; }
        }

        private static string Hours(SqlDatabase db, int iCpId, string sDay)
        {
            var dr = db.SelectData("[DailyPatternTbl]", string.Join(",", Enumerable.Range(0, 24).Select(i => "[iIntrvl" + i + "]")),
                "[iCpId]=" + iCpId + " AND [iDevTypeId]=3 AND [AnalysisTypeId]=1 AND [dDailyPatternDt]='" + sDay + " 00:00:00'");
            string sHours = dr.Read() ? string.Concat(Enumerable.Range(0, 24).Select(dr.GetInt32)) : null;
            dr.Close();
            return sHours;
        }

        [Fact]
        public void Marks_the_hours_of_the_actions_and_keeps_those_of_earlier_runs()
        {
            TestDatabase.Use();
            var db = new SqlDatabase();
            int iFirst = db.Insert("[ActvtTbl]", "[CpId],[ActvtDevId],[DateTime]", "29,3,'2026-03-01 08:10:00'");
            db.Insert("[ActionTbl]", "[iCpId],[iDevId],[StartTime],[EndTime]", "29,3,'2026-03-01 08:10:00','2026-03-01 10:20:00'");
            db.Insert("[ActionTbl]", "[iCpId],[iDevId],[StartTime],[EndTime]", "29,3,'2026-03-01 23:10:00','2026-03-02 01:05:00'");
            var panelsDataManager = DispatchProxy.Create<IPanelsDataManagerAdl, Panels>();
            var panels = (Panels)(object)panelsDataManager;
            var job = new Job { ProcessId = 29, StartPanelId = 29, EndPanelId = 29, StartActivityId = iFirst - 1, EndActivityId = iFirst };

            Assert.Equal(MessageConsumerResponseTypes.Ok, new AnalysisConsumer(panelsDataManager).HandleMessage(job).ResponseType);

            Assert.Equal("000000001110000000000001", Hours(db, 29, "2026-03-01"));
            Assert.Equal("110000000000000000000000", Hours(db, 29, "2026-03-02"));
            Assert.Equal(new[] { 29 }, panels.Finished);

            // a later job adds the hours of a new action to the day's row
            int iNext = db.Insert("[ActvtTbl]", "[CpId],[ActvtDevId],[DateTime]", "29,3,'2026-03-02 15:00:00'");
            db.Insert("[ActionTbl]", "[iCpId],[iDevId],[StartTime],[EndTime]", "29,3,'2026-03-02 15:00:00','2026-03-02 15:30:00'");
            new AnalysisConsumer(panelsDataManager).HandleMessage(new Job { ProcessId = 29, StartPanelId = 29, EndPanelId = 29, StartActivityId = iFirst, EndActivityId = iNext });

            Assert.Equal("110000000000000100000000", Hours(db, 29, "2026-03-02"));
            Assert.Equal("000000001110000000000001", Hours(db, 29, "2026-03-01"));
            db.DbClose();
        }
    }
}
