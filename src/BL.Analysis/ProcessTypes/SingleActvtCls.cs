/*
 * Exposes a histogram refresh that runs an activity histogram update over the whole week. It also
 * holds a private routine that rewrites end times and durations of one CP's activity rows. That
 * routine first finds the action just below the CP's highest action id, deleting it while it has
 * no activities. It then reads activities in time order and stamps each row with values taken from
 * the row after it. Both database handles are closed on success and on failure, and errors are
 * logged, not rethrown.
 */
using System;

namespace BL.Analysis.ProcessTypes
{
    public class SingleActvtCls : UpdateAnalysisConstants
    {
        private const string DNNG_RM_WA_STR = "";

        public string sErrMsg
        {
            get => _sErrMsg;

            set => _sErrMsg = value;
        }

        /// <summary>
        /// Virtual, so a derived class can replace the refresh.
        /// </summary>
        public virtual void Histogram()
        {
            UpdateMyHistogram();
        }
        private void UpdateMyHistogram()
        {
            // The flags choose activity mode, whole-week analysis and histogram output before
            // Update runs it.
            new ActvtHistogramCls(E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT, E_ActvtAnalysisMode.E_ANALYSIS_MODE_ALL_WEEK, E_ActvtHistOutput.E_ACTVT_HIST_OUTPUT_HISTOGRAM).Update();
        }
        private string _sErrMsg;

        /// <summary>
        /// iFromId is overwritten inside before being read, so the caller's value is ignored; table
        /// is never touched.
        /// </summary>
        private void StartUpdate(int iFromId, int iToId, string sCpId, ref System.Data.DataTable table)
        {
            System.Data.SqlClient.SqlDataReader odReader = null;
            SqlDatabase db = null;
            SqlDatabase _DB = null;
            int iId = 0;
            int iDuration = 0;
            double dDuration = 0;

            DateTime dtStart = Convert.ToDateTime("01/01/01");
            DateTime dtEnd = Convert.ToDateTime("01/01/01");
            DateTime dtLast = Convert.ToDateTime("01/01/01");

            try
            {
                // Reprinting the parsed number keeps the SQL text built from sCpId to digits and
                // an optional minus sign; non-numeric input throws and is logged by the catch
                // below.
                if (!long.TryParse(sCpId, out long lCpId))
                    throw new ArgumentException("Invalid CP id", nameof(sCpId));
                sCpId = lCpId.ToString();

                db = new SqlDatabase();
                _DB = new SqlDatabase();

                int i = 0;

                do
                {
                    // One below the CP's highest action id, e.g. a maximum of 15 gives 14.
                    i = _DB.GetMaxId("[iActionId]", "[ActionTbl]", "[iCpId]=" + sCpId) - 1;

                    iFromId = _DB.GetMinId("[ActvtId]", "[ActvtTbl]", "[ActionId]=" + i.ToString());
                    // A minimum activity id of 0 means the action has none, so it is deleted and
                    // the lookup retried until an activity is found or i is no longer above 0.
                    if (iFromId == 0 && i > 0)
                    {
                        _DB.DeleteFromTbl("[ActionTbl]", "[iActionId]=" + i.ToString());
                    }
                }
                while (iFromId == 0 && i > 0);

                string strDtFrom = "";
                // With i at 0 or below no lower date bound is added, so every activity of the CP
                // up to iToId is read.
                if (i > 0)
                {
                    _DB.GetDateTime(ref dtStart, "[ActvtTbl]", "[DateTime]", "[ActvtId]=" + iFromId.ToString(), "");
                    strDtFrom = " AND [DateTime]>='" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtStart) + "'";
                }

                odReader = _DB.SelectData("ActvtTbl", "[ActvtId],[CpId],[DateTime],[ActvtDevId]", "[CpId] = " + sCpId + strDtFrom + " AND [ActvtId]<=" + iToId.ToString(), "[DateTime] ASC");

                if (odReader != null)
                {
                    var stopwatch = System.Diagnostics.Stopwatch.StartNew();

                    while (odReader.Read())
                    {
                        // iId is 0 only before the first row, so each row is updated when its
                        // successor is read and the last row keeps its old values.
                        if (iId > 0)
                        {
                            TimeSpan ts = odReader.GetDateTime(2).Subtract(dtLast);
                            // Rows at 10:00 and 10:45 give the 10:00 row an EndTime of 10:45 and a
                            // Duration of 45.
                            dDuration = ts.TotalMinutes;
                            dtEnd = odReader.GetDateTime(2);
                            db.UpdateTbl("ActvtTbl", "ActvtGroupId = " + iDuration.ToString() + ",EndTime = '" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", dtEnd) + "',Duration = " + dDuration.ToString(), "[ActvtId] = " + iId.ToString());
                        }

                        iId = odReader.GetInt32(0);
                        odReader.GetInt32(1);
                        dtLast = odReader.GetDateTime(2);
                        odReader.GetInt32(3);
                    }

                    stopwatch.Stop();
                    logger.Warn("", "StartUpdate() time=" + stopwatch.Elapsed);
                    odReader.Close();
                }

                // Closed here and again in the catch, since no finally block is used.
                if (db != null) db.DbClose();
                if (_DB != null) _DB.DbClose();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "StartUpdate");

                if (odReader != null) odReader.Close();
                if (db != null) db.DbClose();
                if (_DB != null) _DB.DbClose();
            }
        }
    }
}
