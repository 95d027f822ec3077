using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// The daily pattern of the panels (ProcessId 29): one DailyPatternTbl row a panel, device, analysis type and day,
    /// whose columns iIntrvl0..iIntrvl23 are 1 for the hours in which the device was active (analysis type 1)
    /// or the user was at home (analysis type 2, given by UserPrsnceCls). HistogramCls and ScenarioCls read these rows.
    /// </summary>
    public class DailyPatternCls
    {
        private const int ACTVT_ANLS_TYPE_ID = 1;
        private const int DAY_INTERVALS = 24;

        private readonly Logger logger = new Logger(typeof(DailyPatternCls), WeRLogicalUnit.Analysis);

        /// <summary>
        /// The devices of the panel's actions since the first activity in the given activity id range.
        /// </summary>
        protected List<string> GetCpDvTypeInRange(string sCpId, int iFromId, int iToId)
        {
            return new ActvtClusterCls().GetCpDvTypeInRange(sCpId, iFromId, iToId);
        }

        /// <summary>
        /// Sets the hours of the day from dtFrom to dtTo (both on one day) to sVal in the panel's daily pattern row of that day,
        /// creating the row when there is none. The changed rows are gathered in temptable (row id -> 24 interval values).
        /// </summary>
        public void UpdateBtwn(string sCpId, string sDvTypeId, DateTime dtFrom, DateTime dtTo, int iAnlsTypeId, string sVal, ref Dictionary<int, int[]> temptable)
        {
            SqlDatabase db = null;
            SqlDataReader dr = null;
            try
            {
                db = new SqlDatabase();
                // A row is keyed by panel, device type, analysis type and midnight of dtFrom's
                // day. Of dtTo only the hour is used, so both must fall on the same day.
                string sRow = "[iCpId]=" + int.Parse(sCpId) + " AND [iDevTypeId]=" + int.Parse(sDvTypeId) + " AND [AnalysisTypeId]=" + iAnlsTypeId
                              + " AND [dDailyPatternDt]='" + string.Format("{0:yyyy-MM-dd}", dtFrom) + " 00:00:00'";
                int iId = db.GetId("[DailyPatternTbl]", "[iDailyPatternId]", sRow);
                if (iId == 0)
                {
                    iId = db.Insert("[DailyPatternTbl]", "[iCpId],[iDevTypeId],[AnalysisTypeId],[dDailyPatternDt]",
                        int.Parse(sCpId) + "," + int.Parse(sDvTypeId) + "," + iAnlsTypeId + ",'" + string.Format("{0:yyyy-MM-dd}", dtFrom) + " 00:00:00'");
                }

                // The first touch of a row loads its stored values, so hours marked by earlier
                // runs survive. Later touches within the same panel reuse the array, and Save
                // writes it once.
                if (!temptable.TryGetValue(iId, out int[] iIntrvls))
                {
                    iIntrvls = new int[DAY_INTERVALS];
                    dr = db.SelectData("[DailyPatternTbl]", string.Join(",", Enumerable.Range(0, DAY_INTERVALS).Select(i => "[iIntrvl" + i + "]")), "[iDailyPatternId]=" + iId);
                    if (dr != null)
                    {
                        if (dr.Read())
                        {
                            for (int i = 0; i < DAY_INTERVALS; i++)
                            {
                                iIntrvls[i] = dr.IsDBNull(i) ? 0 : dr.GetInt32(i);
                            }
                        }
                        dr.Close();
                    }
                    temptable[iId] = iIntrvls;
                }

                // Both ends are inclusive. For example, 09:40 to 11:05 sets hours 9, 10 and 11.
                for (int i = dtFrom.Hour; i <= dtTo.Hour; i++)
                {
                    iIntrvls[i] = int.Parse(sVal);
                }

                db.DbClose();
            }
            catch (Exception ex)
            {
                logger.Error(ex, nameof(UpdateBtwn));
                dr?.Close();
                db?.DbClose();
            }
        }

        /// <summary>
        /// Marks, for each panel, the hours of its devices' actions since the first activity in the activity id range.
        /// </summary>
        public virtual void Update(ref string[] sCpInRange, int iFromId, int iToId)
        {
            logger.Info($"Update DailyPatternTbl sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.Start, null, "Update");
            foreach (string sCpId in sCpInRange)
            {
                // One dictionary per panel, flushed by Save before the next panel starts.
                var temptable = new Dictionary<int, int[]>();
                foreach (string sDvId in GetCpDvTypeInRange(sCpId, iFromId, iToId))
                {
                    foreach (var (dtStart, dtEnd) in GetActions(sCpId, sDvId, iFromId, iToId))
                    {
                        DateTime dtFrom = dtStart;
                        // Splits an action at each midnight. For example, Mon 22:30 to Wed 01:15
                        // marks Mon 22–23, Tue 0–23 and Wed 0–1.
                        while (dtFrom.Date < dtEnd.Date)
                        {
                            // 23:59:59 of the current day; adding one second moves dtFrom to the
                            // next midnight.
                            DateTime dtEndDay = dtFrom.Date.AddDays(1).AddSeconds(-1);
                            UpdateBtwn(sCpId, sDvId, dtFrom, dtEndDay, ACTVT_ANLS_TYPE_ID, "1", ref temptable);
                            dtFrom = dtEndDay.AddSeconds(1);
                        }
                        UpdateBtwn(sCpId, sDvId, dtFrom, dtEnd, ACTVT_ANLS_TYPE_ID, "1", ref temptable);
                    }
                }
                Save(temptable);
            }
            logger.Info($"Update DailyPatternTbl sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.End, null, "Update");
        }

        /// <summary>
        /// The start and end times of the device's actions since the first activity in the activity id range.
        /// </summary>
        private List<(DateTime, DateTime)> GetActions(string sCpId, string sDvId, int iFromId, int iToId)
        {
            var lstActions = new List<(DateTime, DateTime)>();
            SqlDatabase db = null;
            SqlDataReader dr = null;
            try
            {
                db = new SqlDatabase();
                sCpId = int.Parse(sCpId).ToString();
                DateTime dtFirst = DateTime.Now;
                db.GetDateTime(ref dtFirst, "[ActvtTbl]", "TOP 1 [DateTime]", "[CpId] =" + sCpId + " AND [ActvtId]>" + iFromId + " AND [ActvtId]<=" + iToId, "");
                dr = db.SelectData("[ActionTbl]", "[StartTime],[EndTime]",
                    "[iCpId] =" + sCpId + " AND [iDevId]=" + int.Parse(sDvId) + " AND [StartTime]>='" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtFirst) + "'",
                    "[StartTime] ASC");
                if (dr != null)
                {
                    while (dr.Read())
                    {
                        // A NULL EndTime makes a zero-length action, which marks only the hour it
                        // started in.
                        lstActions.Add((dr.GetDateTime(0), dr.IsDBNull(1) ? dr.GetDateTime(0) : dr.GetDateTime(1)));
                    }
                    dr.Close();
                }
                db.DbClose();
            }
            catch (Exception ex)
            {
                logger.Error(ex, nameof(GetActions));
                dr?.Close();
                db?.DbClose();
            }
            return lstActions;
        }

        /// <summary>
        /// Writes the gathered rows through the stored procedure DailyPatternTblSPBulk.
        /// </summary>
        private void Save(Dictionary<int, int[]> temptable)
        {
            if (temptable.Count == 0)
            {
                return;
            }

            var table = new DataTable("DailyPatternTbl");
            for (int i = 0; i < DAY_INTERVALS; i++)
            {
                table.Columns.Add("iIntrvl" + i, typeof(int));
            }
            table.Columns.Add("iDailyPatternId", typeof(int));
            foreach (var t in temptable)
            {
                // Values follow the column order above: the 24 intervals, then the row id.
                table.Rows.Add(t.Value.Cast<object>().Append(t.Key).ToArray());
            }

            var db = new SqlDatabase();
            if (!db.updateStoredProcedure(table, "DailyPatternTblSPBulk"))
            {
                logger.ErrorWithoutException("Save", "Update DailyPatternTbl finish with Error");
            }
            db.DbClose();
        }
    }
}
