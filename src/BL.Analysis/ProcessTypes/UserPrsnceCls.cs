/*
 * Rebuilds daily at-home patterns for each CpId. Update runs three steps in a fixed order for each
 * CpId. The first reads door-entrance times from ActvtTbl, starting at the last front-door
 * activity before the newest type-2 DailyPatternTbl date. The second marks each gap between
 * consecutive entrances "1" or "0" by counting short non-door activities inside it. The third
 * splits each "1" gap at midnight and lets DailyPatternCls fill a dictionary of 24 hourly values
 * per pattern id, which Update sends through a bulk stored procedure. These steps share the
 * sEntranceTime, sUserAtHome and iFromId fields. The public query methods count or read
 * DailyPatternTbl and ActvtUsrPrsnceTbl rows, and UpdateUserAlone grades at-home presence rows as
 * alone or not.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Data.SqlClient;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// The fields below carry results from one step of Update to the next, so an instance works on
    /// one CpId at a time and each step overwrites what the previous CpId left.
    /// </summary>
    internal class UserPrsnceCls
    {
        /// <summary>
        /// Lower ActvtId bound for the entrance query, set by the constructor and then overwritten
        /// in sEntranceTimeList; UpdateUserAlone also compares ActvtUsrPrsnceId against it.
        /// </summary>
        int _iFromId;
        int iFromId
        {
            get
            {
                return _iFromId;
            }
            set
            {
				_iFromId = value;
			}
        }

        /// <summary>
        /// Upper ActvtId bound for the entrance query; only the two-argument constructor sets it,
        /// so with the parameterless constructor it stays 0.
        /// </summary>
        int _iToId;
        int iToId
        {
            get
            {
                return _iToId;
            }
            set
            {
				_iToId = value;
			}
        }

        string _sErrMsg;
        public string sErrMsg
        {
            get
            {
                return _sErrMsg;
            }
            set
            {
				_sErrMsg = value;
			}
        }

        /// <summary>
        /// Entrance timestamps in DateTime order, stored with DateTime.ToString() and read back
        /// with Convert.ToDateTime, so both sides rely on the same current culture; the last slot
        /// holds the time the list was built.
        /// </summary>
        string[] _sEntranceTime;
        string[] sEntranceTime
        {
            get
            {
                return _sEntranceTime;
            }
            set
            {
				_sEntranceTime = value;
			}
        }

        /// <summary>
        /// Parallel to sEntranceTime: element k holds "1" or "0" for the gap from entrance k to
        /// entrance k+1; with n entrances only n-1 gaps exist, so the last element stays null.
        /// </summary>
        string[] _sUserAtHome;
        string[] sUserAtHome
        {
            get
            {
                return _sUserAtHome;
            }
            set
            {
				_sUserAtHome = value;
			}
        }

        /// <summary>
        /// Compared with ActvtDevId in ActvtTbl and passed on to DailyPatternCls.UpdateBtwn; it is
        /// a string so it can be concatenated straight into SQL.
        /// </summary>
        const string FRONT_DOOR_DEV_TYPE = "2";
        /// <summary>
        /// Activities whose Duration exceeds this value are treated as entrance events even when
        /// they come from another device.
        /// </summary>
        const double WA_OPN_DOOR_DUR     = 840;
        /// <summary>
        /// Used three ways: the share of hour columns needed in CountDaysAtHome, the
        /// partial-to-full ratio in BuildIgnorDevCond, and the low-activity threshold in
        /// UpdateUserAlone.
        /// </summary>
        const double AT_HM_RTO           = 0.8; // Percent of evidance to say 
        private readonly Logger logger;
        /// <summary>
        /// Look-back window in days for GetMonitoringDays and CountDaysAtHome.
        /// </summary>
        const int HIST_WIND_SPAN = 120;    //How many days for the group pattern.
        /// <summary>
        /// IsAtHome counts only activities whose Duration is at most this value.
        /// </summary>
        const int MIN_ACTVT_INTRVL         = 30;   // Detection of a user shutdown opening door 

        public UserPrsnceCls()
        {
            logger = new Logger(typeof(UserPrsnceCls), WeRLogicalUnit.SessionControls);
        }
        
        /// <summary>
        /// Fixes the ActvtId range used by sEntranceTimeList; iFromId is replaced there, while
        /// iToId is kept.
        /// </summary>
        public UserPrsnceCls( int iFromId, int iToId)
        {
            logger = new Logger(typeof(UserPrsnceCls), WeRLogicalUnit.SessionControls);
            this.iFromId  = iFromId;
            this.iToId    = iToId;
        }


        /// <summary>
        /// Reads the presence threshold as text from the Phase1Cls fixed configuration XML;
        /// IsAtHome parses it with int.Parse, so a non-numeric value ends in that method's catch
        /// and returns "0".
        /// </summary>
        private string GetPrsnceTrshHld()
        {
            XmlData    TmpPhaseXml;

            var pCls = new Phase1Cls();
            TmpPhaseXml = new XmlData(pCls.Phase1FixedCnfig);
            return (TmpPhaseXml.XmlRead("/fixed_cnfig/cd[id", pCls.iXmlCnfigId, 8));
        }


        /// <summary>
        /// Decides whether the user stayed home between dt1 and dt2 (formatted "yyyy-MM-dd
        /// HH:mm:ss") and returns "1" or "0" as text. The caller passes in the connection and keeps
        /// ownership of it, so this method never closes it. Any exception, including a bad CpId or
        /// threshold, is logged and yields "0".
        /// </summary>
        private string IsAtHome(ref SqlDatabase cDbConnett, string sCpId, string dt1, string dt2)
        {
            SqlDataReader DbRder = null;
            int   iPrsncTrshHld = 0;
            int   iActvtIntrvl = 0;
            DateTime  dtTime2;
            TimeSpan  spantime1;

            try
            {
                // SqlId keeps only a parsed integer in the SQL text; a non-integer CpId throws
                // here and ends in the catch.
                sCpId = SqlId(sCpId);
                dtTime2 = Convert.ToDateTime(dt2);
                spantime1 = dtTime2.Subtract(Convert.ToDateTime(dt1));

                // Windows of 10 minutes or less, including negative ones, count as home without a
                // query. GetUsrAtHomeLst trims 10 minutes from each end, so entrances 15 minutes
                // apart give a -5 minute window and return "1".
                if (spantime1.TotalMinutes <= 10)
                {
                    return "1";
                }

                // The threshold is read again on every call, once for each entrance gap.
                iPrsncTrshHld = int.Parse(GetPrsnceTrshHld());

                // Counts short activities (Duration at most MIN_ACTVT_INTRVL) strictly inside the
                // window from any device other than the front-door type; times are compared as SQL
                // string literals.
                DbRder = cDbConnett.SelectData("ActvtTbl", "COUNT(DateTime)",
                                                      "(CpId  = " + sCpId +
                                                      ")  AND (Duration  <= " + MIN_ACTVT_INTRVL +
                                                      ")  AND (DateTime > '" + dt1 +
                                                      "') AND (DateTime < '" + dt2 + "') AND (ActvtDevId != " + FRONT_DOOR_DEV_TYPE + ")", "");

                if (DbRder != null && DbRder.Read())
                {
                    if (!DbRder.IsDBNull(0))
                    {
                        iActvtIntrvl = DbRder.GetInt32(0);
                    }
                    DbRder.Close();
                }
                // The count must be strictly greater than the threshold: with a threshold of 3,
                // three activities give "0" and four give "1".
                if (iActvtIntrvl > iPrsncTrshHld)
                {
                    return "1";
                }
            }
            catch (Exception exception)
            {
                logger.Error(exception, "IsAtHome");
                if (DbRder != null)
                {
                    DbRder.Close();
                }
            }

            return "0";
        }


        /// <summary>
        /// Fills sUserAtHome from sEntranceTime, so sEntranceTimeList must run first; if it has
        /// not, the null array throws in Count() and the catch logs it. One connection is opened
        /// only when at least one entrance exists, and it is shared by every IsAtHome call.
        /// </summary>
        private void GetUsrAtHomeLst(string sCpId)
        {
            bool      bIsFirst = true;
            // Placeholder values; they are replaced by the first entrance before any use.
            DateTime  dtFirst = Convert.ToDateTime("01/01/01");
            DateTime  dtLast = Convert.ToDateTime("01/01/01");
            SqlDatabase tmpCls = null;
            int       iPos = 0;

            try
            {
                dtFirst = dtLast = Convert.ToDateTime("01/01/01");

                if (sEntranceTime.Count() > 0)
                {
                    dtFirst = dtLast = Convert.ToDateTime(sEntranceTime[0]);
                    tmpCls = new SqlDatabase();
                }

                foreach (string sEntrance in sEntranceTime)
                {
                    if (sEntrance != null)
                    {
                        // The first entry only seeds dtLast, so each later entry forms a gap with
                        // its predecessor and sUserAtHome[k] lines up with sEntranceTime[k].
                        if (bIsFirst)   // Avoid first time unstable band
                        {
                            bIsFirst = false;
                            continue;
                        }
                        else
                        {
                            dtFirst = dtLast;
                            dtLast = Convert.ToDateTime(sEntrance);
                        }
                        // The window is trimmed 10 minutes at each end. For entrances at 08:00 and
                        // 12:00, IsAtHome checks 08:10 to 11:50, and the result goes into the slot
                        // of the earlier entrance.
                        sUserAtHome[iPos++] = IsAtHome(ref tmpCls,
                                                       sCpId,
                                                       String.Format("{0:yyyy-MM-dd HH:mm:ss}",dtFirst.AddMinutes(10)),
                                                       String.Format("{0:yyyy-MM-dd HH:mm:ss}",dtLast.AddMinutes(-10)));
                    }
                }
                if (tmpCls != null)
                {
                    tmpCls.DbClose();
                }
            }
            catch (System.Exception exception)
            {
                logger.Error(exception, "GetUsrAtHomeLst");
                if (tmpCls != null)
                {
                    tmpCls.DbClose();
                }
            }
        }


        /// <summary>
        /// Rebuilds sEntranceTime and sizes sUserAtHome for the current CpId, reading from the last
        /// front-door activity before the newest type-2 pattern date. The day of that pattern is
        /// therefore covered again. On any failure both arrays are set empty, so the later steps
        /// loop over nothing.
        /// </summary>
        private void sEntranceTimeList(string sCpId)
        {
            SqlDataReader DbRder = null;
            SqlDatabase cDbConnett = null;
            int   iCnt = 0;
            UtilCls cUtil;
            string sLastPatternDt;

            double dDuration = WA_OPN_DOOR_DUR;

            try
            {
                sCpId = SqlId(sCpId);
                cDbConnett = new SqlDatabase();
                cUtil = new UtilCls();

                // Gets the newest type-2 pattern date as a style-121 string, ready to be used as a
                // DateTime literal in the next query.
                sLastPatternDt = cDbConnett.GetItem("DailyPatternTbl", "TOP 1 convert(varchar, dDailyPatternDt , 121)", "iCpId = " + sCpId + " AND AnalysisTypeId = 2 ORDER BY dDailyPatternDt DESC");

                // Starts the range at the last front-door activity before that date, so the gap
                // that crosses into the period still to be built begins at a real entrance.
                iFromId = cDbConnett.GetId("ActvtTbl", "MAX (ActvtId)", "DateTime<'" + sLastPatternDt + "' AND CpId = " + sCpId + " AND (ActvtDevId = " + FRONT_DOOR_DEV_TYPE + ")");
                // The array starts with one slot and grows by one after each row, so a free slot
                // is always left for the closing timestamp.
                sEntranceTime = new string[1];

                // Rows come in DateTime order, which the gap logic relies on. They count as
                // entrances when they come from the front-door device type or last longer than
                // WA_OPN_DOOR_DUR.
                DbRder = cDbConnett.SelectData("ActvtTbl", 
                                               "DateTime,EndTime,Duration",
                                               "(ActvtId >= " + iFromId +
                                               " AND  ActvtId <= " + iToId +
                                                ") AND (CpId  = " + sCpId + ") AND ((ActvtDevId = " + FRONT_DOOR_DEV_TYPE + ") OR  ([Duration]>" + dDuration + "))",
                                                "DateTime");
                while (DbRder.Read())
                {
                    sEntranceTime[iCnt++] = DbRder.GetDateTime(0).ToString();
                    sEntranceTime = (string[])cUtil.ResizeArray(sEntranceTime, sEntranceTime.Count() + 1);
                }

                // The current time closes the list, so the period since the last real entrance is
                // judged as a gap too.
                sEntranceTime[iCnt] = DateTime.Now.ToString();
                // Same length as sEntranceTime, which leaves one unused slot at the end, as
                // described at the field.
                sUserAtHome = new string[sEntranceTime.Count()];
                if (DbRder != null)
                {
                    DbRder.Close();
                }
                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }
            }
            catch (System.Exception exception)
            {
                logger.Error(exception, "sEntranceTimeList");
                sEntranceTime = new string[0];
                sUserAtHome = new string[0];
                if (DbRder != null)
                {
                    DbRder.Close();
                }
                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }
            }
        }


        /// <summary>
        /// For every gap marked "1", hands the full span from entrance k to entrance k+1 (not the
        /// trimmed window) to DailyPatternCls.UpdateBtwn with analysis type 2. Results build up in
        /// temptable, which Update turns into DailyPatternTbl rows. Gaps marked "0" write nothing,
        /// and exceptions are logged and end the pass for this CpId.
        /// </summary>
        private void SaveUpdates(string sCpId, ref Dictionary<int, int[]> temptable)
        {
            long iPosAtHome = 0;
            DailyPatternCls  cDailyPattern;
            string           sFrom;
            DateTime         dtFrtomDt;
            DateTime         dtEndDt;
            DateTime         dtEndDay;
            TimeSpan         spantime1;
            string sTo;

            try
            {
                iPosAtHome = 0;

                foreach (string sIsAtHome in sUserAtHome)
                {
                    if (sIsAtHome != null)
                    {
                        // Both ends of the gap must exist; non-null entries of sUserAtHome start
                        // at index 0 with no holes, so iPosAtHome keeps pace with the foreach.
                        if (sUserAtHome[iPosAtHome] != null &&
                            sEntranceTime[iPosAtHome] != null &&
                            sEntranceTime[iPosAtHome+1] != null)
                        {
                            if (sUserAtHome[iPosAtHome]=="1")
                            {
                                sFrom = sEntranceTime[iPosAtHome];
                                sTo = (iPosAtHome+1 >= sEntranceTime.Count()? sEntranceTime[iPosAtHome] : sEntranceTime[iPosAtHome + 1]);
                                dtFrtomDt = Convert.ToDateTime(sFrom);
                                dtEndDt = Convert.ToDateTime(sTo);

                                spantime1 = dtEndDt.Subtract(dtFrtomDt);
                                // A zero or negative span, such as two entrances with the same
                                // timestamp, writes nothing.
                                if (spantime1.TotalMinutes > 0)
                                {
                                    cDailyPattern = new DailyPatternCls();
                                    // Splits the span at midnight. For 22:00 on one day to 03:00
                                    // the next day, the pieces are 22:00–23:59:59 and
                                    // 00:00:00–03:00, so each UpdateBtwn call stays within one
                                    // calendar day.
                                    while (dtFrtomDt.Month != dtEndDt.Month || dtFrtomDt.Day != dtEndDt.Day)
                                    {
                                        // Builds 23:59:59.000 of the start day by formatting the
                                        // date and parsing it back with the time appended.
                                        dtEndDay = DateTime.Parse(String.Format("{0:yyyy-MM-dd}", dtFrtomDt) + " 23:59:59.000");
                                        cDailyPattern.UpdateBtwn(sCpId, FRONT_DOOR_DEV_TYPE, dtFrtomDt, dtEndDay, 2, sUserAtHome[iPosAtHome], ref temptable);
                                        // The next piece starts at 00:00:00 of the following day.
                                        dtFrtomDt = dtEndDay.AddSeconds(1);
                                    }
                                    // Writes the last, or only, piece, which ends at the real end
                                    // time.
                                    cDailyPattern.UpdateBtwn(sCpId, FRONT_DOOR_DEV_TYPE, dtFrtomDt, dtEndDt, 2, sUserAtHome[iPosAtHome], ref temptable);
                                }
                            }
                        }
                        iPosAtHome++;
                    }
                }
            }
            catch (System.Exception exception)
            {
                logger.Error(exception, "SaveUpdates");
            }
        }


        /// <summary>
        /// This function reports back on how many days we have a dayly pattern 
        /// </summary>
        /// <param name="sCpId"></param>
        /// <returns></returns>
        public int GetMonitoringDays(string sCpId)
        {

            SqlDatabase cDbConnett = null;
            int   iRetCnt = 0;
            DateTime dt1, dt2;

            try
            {
                // A non-integer CpId throws here, and the method returns 0.
                sCpId = SqlId(sCpId);
                cDbConnett = new SqlDatabase();
                dt1 = DateTime.Now;
                dt1 = dt1.AddDays(0 - HIST_WIND_SPAN);
                dt2 = DateTime.Now;

                // The window is open at both ends: rows must be dated after midnight 120 days ago
                // and before midnight today. A run at any hour on day D therefore excludes D
                // itself and a row dated exactly at the start boundary.
                iRetCnt = cDbConnett.GetId("DailyPatternTbl", "COUNT(*)", "iCpId=" + sCpId +
                                                                         " AND AnalysisTypeId=2 AND " +
                                                                        "( dDailyPatternDt>'" + String.Format("{0:yyyy-MM-dd}", dt1) + "  00:00:00.000' AND " +
                                                                        "dDailyPatternDt<'" + String.Format("{0:yyyy-MM-dd}", dt2) + " 00:00:00.000')");
                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }
            }
            catch (System.Exception exception)
            {
                logger.Error(exception, "GetMonitoringDays");
                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }
            }
            return iRetCnt;
        }


        /// <summary>
        /// This function Count how many days the patient was at home
        /// </summary>
        /// <param name="sCpId"></param>
        /// <param name="iHrStrt"></param>
        /// <param name="iHrEnd"></param>
        /// <returns></returns>
        public int CountDaysAtHome(string sCpId, int iHrStrt, int iHrEnd)
        {
            SqlDatabase cDbConnett = null;
            int      iRetCnt = 0;
            string   sSum;
            int      i;
            int      iCnt;
            int      iMinAnHour;
            DateTime dt1;
            DateTime dt2;

            try
            {
                cDbConnett = new SqlDatabase();

                sCpId = SqlId(sCpId);
                // A start after the end means the range wraps past midnight.
                bool bAftrMdnight = (iHrStrt > iHrEnd);

                // The start hour is always included, so iCnt starts at 1; each added column raises
                // it by one.
                sSum = "cast([iIntrvl" + iHrStrt + "] as int)";
                iCnt = 1;
                if (bAftrMdnight)
                {
                    // For 22 to 6 the sum covers columns 22, 23 and 0 to 5, which is 8 columns.
                    for (i = iHrStrt + 1; i < 24; i++)
                    {
                        sSum = sSum + "+cast([iIntrvl" + i + "]as int)";
                        iCnt++;
                    }
                    for (i = 0; i < iHrEnd; i++)
                    {
                        sSum = sSum + "+cast([iIntrvl" + i + "]as int)";
                        iCnt++;
                    }
                }
                else
                {
                    // For 9 to 17 the sum covers columns 9 to 16, which is 8 columns; equal start
                    // and end hours give only the start column.
                    for (i = iHrStrt + 1; i < iHrEnd; i++)
                    {
                        sSum = sSum + "+cast([iIntrvl" + i + "]as int)";
                        iCnt++;
                    }
                }

                // 8 columns × 0.8 = 6.4, truncated to 6. A single column gives 0, which the next
                // line raises to 1 so that an empty day never passes.
                iMinAnHour = (int)(iCnt * AT_HM_RTO);
                iMinAnHour = (iMinAnHour == 0 ? 1 : iMinAnHour);
                dt1 = DateTime.Now;
                dt1 = dt1.AddDays(0 - HIST_WIND_SPAN);
                dt2 = DateTime.Now;
                // The summed expression is compared in SQL for each DailyPatternTbl row, and each
                // row that passes counts once.
                iRetCnt = cDbConnett.GetId("DailyPatternTbl", "COUNT(*)",
                                                               "iCpId=" + sCpId +
                                                               " AND AnalysisTypeId=2 AND " +
                                                               "(" + sSum + ">=" + (iMinAnHour) + ") AND " +
                                                               "( dDailyPatternDt>'" + String.Format("{0:yyyy-MM-dd}", dt1) + "  00:00:00.000' AND " +
                                                               "dDailyPatternDt<'" + String.Format("{0:yyyy-MM-dd}", dt2) + " 00:00:00.000')");

                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }
            }
            catch (System.Exception exception)
            {
                logger.Error(exception, "CountDaysAtHome");
                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }
            }

            return iRetCnt;
        }


        /// <summary>
        /// This function check the percent for a given time
        /// </summary>
        /// <param name="sStartTime"></param>
        /// <param name="sEndTime"></param>
        /// <param name="sRefStart"></param>
        /// <param name="sRefEnd"></param>
        /// <param name="fPrcnt"></param>
        /// <returns></returns>
        public bool IsNotAtHome(string sStartTime,
                                string sEndTime,
                                string sRefStart,
                                string sRefEnd,
                                float fPrcnt)
        {
            DateTime dt1;
            DateTime dt2;
            DateTime dt3;
            DateTime dt4;
            TimeSpan s1;
            TimeSpan s2;

            // The fixed date prefix means only the time of day is compared, so a range that
            // crosses midnight has an end earlier than its start.
            dt1 = Convert.ToDateTime("01/01/01" + " " + sStartTime);
            dt2 = Convert.ToDateTime("01/01/01" + " " + sEndTime);
            dt3 = Convert.ToDateTime("01/01/01" + " " + sRefStart);
            dt4 = Convert.ToDateTime("01/01/01" + " " + sRefEnd);

            // Minus the reference length; for a reference of 08:00–12:00 this is -240 minutes.
            s1 = dt3.Subtract(dt4);

            // The range starts before the reference and ends inside it; s2 is minus the overlap.
            if (dt1 < dt3 && dt2 > dt3 && dt2 < dt4)
            {
                s2 = dt3.Subtract(dt2);
            }
            else if (dt2 > dt4 && dt1 > dt3 && dt1 < dt4)
            {
                s2 = dt1.Subtract(dt4);
            }
            else if ((dt1 >= dt3) && (dt2 <= dt4))
            {
                s2 = dt1.Subtract(dt2);
            }
            else
            {
                // A range with no overlap, or one covering the whole reference, gets the full
                // length. For 13:00–14:00 against 08:00–12:00, -120 < -240 is false, so the result
                // is false.
                s2 = dt3.Subtract(dt4);
            }

            if ((s1.TotalMinutes * fPrcnt) < s2.TotalMinutes)
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal; null passes
        /// through unchanged.
        /// </summary>
        private static string SqlText(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }


        /// <summary>
        /// Parses the value as a long with the invariant culture and prints it again, so only an
        /// integer reaches SQL text; other input throws, and callers without a try block pass the
        /// exception on.
        /// </summary>
        private static string SqlId(string sValue)
        {
            return long.Parse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Returns, through DbRder, a reader over not-at-home presence rows of the CpId whose
        /// time-of-day range contains sStartTime or sEndTime. The caller owns both the connection
        /// and the reader and must close them. Exceptions from SqlId are not caught here.
        /// </summary>
        public void GetDysOutOfHome(ref SqlDatabase cDbConnett,
                                    ref SqlDataReader DbRder,
                                    string DyOfWk,
                                    string sStartTime,
                                    string sEndTime,
                                    string sCpId)
        {

            string sCond;

            sCpId = SqlId(sCpId);
            DyOfWk = SqlText(DyOfWk);
            sStartTime = SqlText(sStartTime);
            sEndTime = SqlText(sEndTime);

            sCond = "";
            // Only a non-empty weekday adds the DATENAME filter; a null weekday also passes this
            // test and adds a comparison with an empty name.
            if (DyOfWk != "")
            {
                sCond = " AND DATENAME(weekday,PrsnceTimeDate) ='" + DyOfWk + "' ";
            }

            // Style 108 turns both columns into hh:mm:ss text, so the BETWEEN is a text comparison
            // and the arguments must use the same zero-padded form.
            DbRder = cDbConnett.SelectData("ActvtUsrPrsnceTbl", "PrsnceTimeDate,EndTimeDate",
                                           "(CpId=" + sCpId + ") AND" +
                                           "( ( " +
                                               "'" + sStartTime + "' BETWEEN  convert(varchar, PrsnceTimeDate, 108) AND  convert(varchar, EndTimeDate, 108) " +
                                           ") " +
                                              "OR " +
                                           "( " +
                                               "'" + sEndTime + "' BETWEEN  convert(varchar, PrsnceTimeDate, 108) AND  convert(varchar, EndTimeDate, 108) " +
                                           "))" +
                                           "" + sCond + "AND bIsAtHome=0", "");
        }



        /// <summary>
        /// Returns, through DbRder, one row per date (style 103 text) for the CpId's presence rows
        /// longer than 10 minutes that touch the sStartTime–sEndTime time-of-day range. The caller
        /// owns the reader and the connection.
        /// </summary>
        public void GetDaysAtHome(ref SqlDatabase cDbConnett,
                                  ref SqlDataReader DbRder,
                                  string sStartTime,
                                  string sEndTime,
                                  string sCpId,
                                  bool bCompletelyAtHome)
        {
            sCpId = SqlId(sCpId);
            sStartTime = SqlText(sStartTime);
            sEndTime = SqlText(sEndTime);

            // Loose mode: a row matches when its start or end falls strictly inside the range,
            // when it spans the whole range, or when it starts after and ends before sEndTime, as
            // a row past midnight can. A date is kept only if every matching row on it is at home
            // (MIN = 1).
            if (!bCompletelyAtHome)
            {
                DbRder = cDbConnett.SelectData("ActvtUsrPrsnceTbl", "convert(varchar,  PrsnceTimeDate, 103),MIN(bIsAtHome)",
                                                  "( ( DATEDIFF ( mi , PrsnceTimeDate , EndTimeDate) > 10 ) AND "+
                                                     "( ( ( convert(varchar,  PrsnceTimeDate, 108) > '" + sStartTime + "' AND  " +
                                                            "convert(varchar,  PrsnceTimeDate, 108) < '" + sEndTime + "' ) OR "+
                                                            "( convert(varchar,  EndTimeDate, 108) > '" + sStartTime + "'  AND " +
                                                            "convert(varchar,  EndTimeDate, 108) < '" + sEndTime + "' ) ) "+
                                                   "OR ( ( convert(varchar,  PrsnceTimeDate, 108) > '" + sStartTime + "' AND " +
                                                            "convert(varchar,  PrsnceTimeDate, 108) < '" + sEndTime + "' ) OR "+
                                                            "( convert(varchar,  EndTimeDate, 108) > '" + sStartTime + "' AND " +
                                                            "convert(varchar,  EndTimeDate, 108) < '" + sEndTime + "' ) )" +
                                                   "OR ( ( convert(varchar,  PrsnceTimeDate, 108) < '" + sStartTime + "' AND " +
                                                            "convert(varchar,  EndTimeDate, 108) > '" + sEndTime + "' ) OR " +
                                                            "( convert(varchar,  PrsnceTimeDate, 108) > '" + sEndTime + "' AND " +
                                                            "convert(varchar,  EndTimeDate, 108) < '" + sEndTime + "' ) ) ) ) " +
                                                  "AND (CpId= " +
                                                   sCpId + ")"+
                                                  "group by convert(varchar,  PrsnceTimeDate, 103)" +
                                                  "HAVING (MIN(bIsAtHome) = 1)",
                                                  "");

                // Returns early so the reader from this mode is not replaced by the one from the
                // other mode.
                return;
            }
            // Other mode: only rows that start strictly inside the range count, and a date is kept
            // when at least one of them is at home.
            DbRder = cDbConnett.SelectData("ActvtUsrPrsnceTbl", "convert(varchar,  PrsnceTimeDate, 103),SUM(bIsAtHome)",
                                              "( ( DATEDIFF ( mi , PrsnceTimeDate , EndTimeDate) > 10 ) AND " +
                                                 "( convert(varchar,  PrsnceTimeDate, 108) > '" + sStartTime + "' AND " +
                                                        "convert(varchar,  PrsnceTimeDate, 108) < '" + sEndTime + "' ) ) "+
                                              "AND (CpId= " + sCpId+")" +
                                               "group by convert(varchar,  PrsnceTimeDate, 103)" +
                                               "HAVING (SUM(bIsAtHome) > 0)",
                                              "");
        }

        /// <summary>
        /// Average action Duration for the CpId over actions that start at or after sStrt and end
        /// before sEnd, after the device filter. With no matching actions, AVG is NULL and the
        /// window length in minutes is used instead: 09:00–11:30 gives 150. Returns 0 on error or
        /// when no row is read.
        /// </summary>
        private float GetActvtLvl(ref SqlDatabase cDbConnett, string sStrt, string sEnd, string sCpId, string sIgnorCnd)
        {
            SqlDataReader DbRder = null;

            try
            {
                sCpId = SqlId(sCpId);
                DbRder = cDbConnett.SelectData("ActionTbl", "AVG(Duration)",
                                                             "(iCpId  = " + sCpId + ") AND " +
                                                             "(" +
                                                             " StartTime >= '" + sStrt + "' AND " +
                                                             " EndTime   <  '" + sEnd + "')" + sIgnorCnd, "");
                if (DbRder != null && DbRder.Read())
                {
                    float fAvg = 0;
                    if (DbRder.IsDBNull(0))
                    {
                        DateTime  dtEnd = Convert.ToDateTime(sEnd);
                        TimeSpan  cSpan = dtEnd.Subtract(Convert.ToDateTime(sStrt));
                        fAvg = (float)cSpan.TotalMinutes;
                    }
                    else
                    {
                        fAvg = (float)DbRder.GetDouble(0);
                    }
                    DbRder.Close();
                    return fAvg;
                }

            }
            catch (Exception exception)
            {
                logger.Error(exception, "GetActvtLvl");
                if (DbRder != null)
                {
                    DbRder.Close();
                }
            }
            return 0;
        }


        /// <summary>
        /// Counts quick actions (Duration under 0.5) inside the window; sIgnorCnd is either empty
        /// or starts with " AND (", so it can be appended directly.
        /// </summary>
        private int GetRapidActionsCnt(ref SqlDatabase cDbConnett, string sStrt, string sEnd, string sCpId, string sIgnorCnd)
        {
            SqlDataReader DbRder = null;

            try
            {
                sCpId = SqlId(sCpId);
                DbRder = cDbConnett.SelectData("ActionTbl", "COUNT(iActionId)",
                                                             "(iCpId  = " + sCpId + ") AND " +
                                                             "(" +
                                                             " StartTime >= '" + sStrt + "' AND " +
                                                             " EndTime   <  '" + sEnd + "') AND Duration < 0.5 " + sIgnorCnd, "");

                if (DbRder != null && DbRder.Read())
                {
                    int iCount = 0;

                    if (!DbRder.IsDBNull(0))
                    {
                        iCount = DbRder.GetInt32(0);
                    }
                    DbRder.Close();
                    return iCount;
                }
            }
            catch (Exception exception)
            {
                logger.Error(exception, "GetRapidActionsCnt");
                if (DbRder != null)
                {
                    DbRder.Close();
                }
            }
            return 0;
        }


        /// <summary>
        /// Action count inside the window, ignoring the device filter, given per whole hour with
        /// integer division.
        /// </summary>
        private int GetActionsCnt(ref SqlDatabase cDbConnett, string sStrt, string sEnd, string sCpId)
        {
            SqlDataReader DbRder = null;

            try
            {
                sCpId = SqlId(sCpId);
                DbRder = cDbConnett.SelectData("ActionTbl", "COUNT(iActionId)",
                                                             "(iCpId  = " + sCpId + ") AND " +
                                                             "(" +
                                                             " StartTime >= '" + sStrt + "' AND " +
                                                             " EndTime   <  '" + sEnd + "')", "");

                if (DbRder != null && DbRder.Read())
                {
                    int  iCount = 0;
                    int  iHour;
                    DateTime dtEnd;
                    TimeSpan  cSpan;

                    if (!DbRder.IsDBNull(0))
                    {
                        iCount = DbRder.GetInt32(0);
                    }
                    dtEnd = Convert.ToDateTime(sEnd);
                    cSpan = dtEnd.Subtract(Convert.ToDateTime(sStrt));
                    iHour = (int)cSpan.TotalHours;
                    // Fourteen actions over 2 h 30 min give 14 / 2 = 7; a window under one hour
                    // returns the raw count.
                    iCount = (iHour == 0 ? iCount : iCount / iHour);
                    DbRder.Close();
                    return iCount;
                }

            }
            catch (Exception exception)
            {
                logger.Error(exception, "GetActionsCnt");
                if (DbRder != null)
                {
                    DbRder.Close();
                }
            }
            return 0;
        }


        /// <summary>
        /// Builds a SQL filter that leaves out device ids 1 to 7 when the partial actions (Duration
        /// &lt; 1) number at least 0.8 times the full ones. For 10 full and 8 partial the device is
        /// left out; for 7 partial it is kept, and a device with no actions (0 ≥ 0) is left out.
        /// Returns an empty string when no device is left out.
        /// </summary>
        private string BuildIgnorDevCond(ref SqlDatabase cDbConnett, string sCpId)
        {
            SqlDataReader DbRder = null;
            string        sIgnorCond = "";
            int iFullCnt;
            int iPartialCnt;
            int iDev;

            try
            {
                sCpId = SqlId(sCpId);
                iFullCnt = iPartialCnt = 0;
                for (iDev = 1; iDev <= 7; iDev++)
                {
                    DbRder = cDbConnett.SelectData("ActionTbl", "COUNT(iActionId)",
                                                                "(iCpId  = " + sCpId + ") AND " +
                                                                "( Duration >= 1 ) " +
                                                                "AND iDevId=" + iDev, "");
                    if (DbRder != null && DbRder.Read())
                    {
                        if (!DbRder.IsDBNull(0))
                        {
                            iFullCnt = DbRder.GetInt32(0);
                        }
                        DbRder.Close();
                    }
                    DbRder = cDbConnett.SelectData("ActionTbl", "COUNT(iActionId)",
                                                          "(iCpId  = " + sCpId + ") AND " +
                                                          "( Duration < 1 ) " +
                                                          "AND iDevId="+iDev, "");
                    if (DbRder != null && DbRder.Read())
                    {
                        if (!DbRder.IsDBNull(0))
                        {
                            iPartialCnt = DbRder.GetInt32(0);
                        }
                        DbRder.Close();
                    }

                    if (iPartialCnt >= iFullCnt*AT_HM_RTO)
                    {
                        sIgnorCond = sIgnorCond + " [iDevId] !=" + iDev + " AND ";
                    }
                }
                if (sIgnorCond != "")
                {
                    // Drops the trailing "AND " (4 characters): devices 1 and 4 give " AND (
                    // [iDevId] !=1 AND  [iDevId] !=4 )".
                    sIgnorCond = " AND (" + sIgnorCond.Substring(0, sIgnorCond.Length - 4) + ")";
                }
            }
            catch (Exception exception)
            {
                logger.Error(exception, "BuildIgnorDevCond");
                if (DbRder != null)
                {
                    DbRder.Close();
                }
            }
            return sIgnorCond;
        }


        /// <summary>
        /// Grades the CpId's at-home presence rows and sets bIsAlone against the median grade. Two
        /// connections are used because a reader open on cDbConnett1 keeps that connection busy
        /// while cDbConnett runs the per-row queries and updates. Any exception is logged and skips
        /// every later step.
        /// </summary>
        private void UpdateUserAlone(string sCpId)
        {
            SqlDatabase cDbConnett = null;
            SqlDatabase cDbConnett1 = null;
            SqlDataReader DbRder = null;
            string sIgnorCnd;
            float fAvgActvtLvl;
            int iRptdActns;
            int iActnNum;
            double dActvtLvlAvg;
            double dStdDay;
            double dStdActns;
            double dIsAlone;
            double dPrevIsAlone;
            int iRgn;
            double dMedianAloneGrade;
            int iTotal;
            TimeSpan Span1;
            DateTime dtExit;

            try
            {
                sCpId = SqlId(sCpId);
                cDbConnett1 = new SqlDatabase();
                cDbConnett = new SqlDatabase();

                // First pass: at-home rows after iFromId get their activity level, quick-action
                // count and hourly action rate stored.
                DbRder = cDbConnett1.SelectData("ActvtUsrPrsnceTbl", "PrsnceTimeDate,EndTimeDate,ActvtUsrPrsnceId",
                                                "(ActvtUsrPrsnceId > " + iFromId + ") AND (CpId  = " + sCpId + ") AND bIsAtHome= 1", "ActvtUsrPrsnceId");
                fAvgActvtLvl = 0;
                // The device filter is built once and reused for every row.
                sIgnorCnd = BuildIgnorDevCond(ref cDbConnett, sCpId);
                if (DbRder != null)
                {
                    while (DbRder.Read())
                    {
                        fAvgActvtLvl = GetActvtLvl(ref cDbConnett,
                                                   String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(0)),
                                                   String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(1)),
                                                   sCpId,
                                                   sIgnorCnd);
                        iRptdActns = GetRapidActionsCnt(ref cDbConnett,
                                                        String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(0)),
                                                        String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(1)),
                                                        sCpId,
                                                        sIgnorCnd);
                        iActnNum = GetActionsCnt(ref cDbConnett,
                                                 String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(0)),
                                                 String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(1)),
                                                 sCpId);
                        cDbConnett.UpdateTbl("ActvtUsrPrsnceTbl",
                                                "fAvgActvtLvl =" + fAvgActvtLvl + "," +
                                                "iRapidActionsCnt = " + iRptdActns + "," +
                                                "iActionCnt       = " + iActnNum,
                                                "ActvtUsrPrsnceId = " + DbRder.GetInt32(2));
                    }
                    DbRder.Close();
                }

                // Averages over all of the CpId's presence rows. With no rows, AVG is NULL,
                // GetDouble throws, and the catch ends the method.
                DbRder = cDbConnett1.SelectData("ActvtUsrPrsnceTbl", "AVG(fAvgActvtLvl)",
                                                    "(CpId  = " + sCpId + ")", "");
                dActvtLvlAvg = 0;
                if (DbRder != null)
                {
                    if (DbRder.Read())
                    {
                        dActvtLvlAvg = DbRder.GetDouble(0);
                    }
                    DbRder.Close();
                }

                DbRder = cDbConnett1.SelectData("ActvtUsrPrsnceTbl", "AVG(iRapidActionsCnt)",
                                                    "(CpId  = " + sCpId + ")", "");
                dStdDay = 0;
                if (DbRder != null)
                {
                    if (DbRder.Read())
                    {
                        dStdDay = DbRder.GetDouble(0);
                    }
                    DbRder.Close();
                }
                DbRder = cDbConnett1.SelectData("ActvtUsrPrsnceTbl", "AVG(iActionCnt)",
                                                    "(CpId  = " + sCpId + ")", "");
                if (DbRder != null)
                {
                    if (DbRder.Read())
                    {
                        dStdActns = DbRder.GetDouble(0);
                    }
                    DbRder.Close();
                }
                // Second pass over the same rows, reading back the values just stored.
                DbRder = cDbConnett1.SelectData("ActvtUsrPrsnceTbl", "iActionCnt,fAvgActvtLvl,iRapidActionsCnt,ActvtUsrPrsnceId,PrsnceTimeDate,EndTimeDate",
                                                     "(ActvtUsrPrsnceId > " + iFromId + ") AND (CpId  = " + sCpId + ") AND bIsAtHome= 1", "ActvtUsrPrsnceId");
                dIsAlone = 0;
                dPrevIsAlone = 0;
                if (DbRder != null)
                {
                    while (DbRder.Read())
                    {
                        // A level below 0.8 of the CpId's average adds 1, and quick actions above
                        // 1.4 times the average add 2. Both together give 3, and over a 3-hour row
                        // the grade becomes 1 after the next division.
                        dIsAlone = (DbRder.GetDouble(1) < dActvtLvlAvg * AT_HM_RTO ? 1 : 0) +
                                   (DbRder.GetDouble(2) > dStdDay * 1.4 ? 2 : 0);
                        dtExit = DbRder.GetDateTime(5);
                        Span1 = dtExit.Subtract(DbRder.GetDateTime(4));
                        iRgn = (int)Span1.TotalHours;
                        dIsAlone = (iRgn == 0 ? dIsAlone : dIsAlone / iRgn);
                        // Rows of 5 minutes or less take the previous row's grade; a leading short
                        // row gets 0.
                        dIsAlone = (Span1.TotalMinutes <= 5) ? dPrevIsAlone : dIsAlone;
                        dPrevIsAlone = dIsAlone;
                        cDbConnett.UpdateTbl("ActvtUsrPrsnceTbl",
                                                     "iIsAloneGrade =" + dIsAlone,
                                                     "ActvtUsrPrsnceId = " + DbRder.GetInt32(3));
                    }
                    DbRder.Close();
                }

                DbRder = cDbConnett1.SelectData("ActvtUsrPrsnceTbl", "COUNT(ActvtUsrPrsnceId)",
                                                    "(CpId  = " + sCpId + ") AND bIsAtHome=1", "");
                iTotal = 0;
                if (DbRder != null)
                {
                    if (DbRder.Read())
                    {
                        iTotal = DbRder.GetInt32(0);
                    }
                    DbRder.Close();
                }
                // Half the at-home rows, rounded down: 10 rows give 5 and 1 row gives 0.
                iTotal = iTotal / 2;

                // With ascending order, the last row read is the grade at the half position, which
                // is used as the median. TOP 0 returns nothing and leaves the median at 0.
                DbRder = cDbConnett1.SelectData("ActvtUsrPrsnceTbl", "TOP " + iTotal + "[iIsAloneGrade]",
                                                    "(CpId  = " + sCpId + ") AND bIsAtHome=1", "iIsAloneGrade ASC");
                dMedianAloneGrade = 0;
                if (DbRder != null)
                {
                    while (DbRder.Read())
                    {
                        dMedianAloneGrade = DbRder.GetDouble(0);
                    }
                    DbRder.Close();
                }
                // Rows whose grade is at or above the median are marked not alone and the rest
                // alone; a median of 0 therefore marks every non-negative grade not alone.
                cDbConnett.UpdateTbl("ActvtUsrPrsnceTbl",
                                         "bIsAlone =0",
                                         "(CpId  = " + sCpId + ") AND iIsAloneGrade >= " + dMedianAloneGrade);
                cDbConnett.UpdateTbl("ActvtUsrPrsnceTbl",
                                         "bIsAlone =1",
                                         "(CpId  = " + sCpId + ") AND iIsAloneGrade < " + dMedianAloneGrade);
                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }

                if (cDbConnett1 != null)
                {
                    cDbConnett1.DbClose();
                }

            }
            catch (System.Exception exception)
            {
                logger.Error(exception, "UpdateUserAlone");
                if (DbRder != null)
                {
                    DbRder.Close();
                }

                if (cDbConnett != null)
                {
                    cDbConnett.DbClose();
                }

                if (cDbConnett1 != null)
                {
                    cDbConnett1.DbClose();
                }

            }
        }

        /// <summary>
        /// Calculate daily patterns and set them in a table
        /// </summary>
        /// <param name="sCpInRange"></param>
        public void Update(ref string[] sCpInRange)
        {
            logger.Info($"Update UserPrsnce sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Count()-1]}", true, MethodPhase.Start);

            DataTable temptable = null;
            string[] cpIds = sCpInRange;
            foreach (string sCpId in cpIds)
            {
                // Filled by SaveUpdates: the key becomes iDailyPatternId and the 24 values become
                // iIntrvl0 to iIntrvl23.
                var temptable_t = new Dictionary<int, int[]>();


                temptable = new DataTable("DailyPatternTbl");
                temptable.Columns.Add("iIntrvl0", typeof(int));
                temptable.Columns.Add("iIntrvl1", typeof(int));
                temptable.Columns.Add("iIntrvl2", typeof(int));
                temptable.Columns.Add("iIntrvl3", typeof(int));
                temptable.Columns.Add("iIntrvl4", typeof(int));
                temptable.Columns.Add("iIntrvl5", typeof(int));
                temptable.Columns.Add("iIntrvl6", typeof(int));
                temptable.Columns.Add("iIntrvl7", typeof(int));
                temptable.Columns.Add("iIntrvl8", typeof(int));
                temptable.Columns.Add("iIntrvl9", typeof(int));
                temptable.Columns.Add("iIntrvl10", typeof(int));
                temptable.Columns.Add("iIntrvl11", typeof(int));
                temptable.Columns.Add("iIntrvl12", typeof(int));
                temptable.Columns.Add("iIntrvl13", typeof(int));
                temptable.Columns.Add("iIntrvl14", typeof(int));
                temptable.Columns.Add("iIntrvl15", typeof(int));
                temptable.Columns.Add("iIntrvl16", typeof(int));
                temptable.Columns.Add("iIntrvl17", typeof(int));
                temptable.Columns.Add("iIntrvl18", typeof(int));
                temptable.Columns.Add("iIntrvl19", typeof(int));
                temptable.Columns.Add("iIntrvl20", typeof(int));
                temptable.Columns.Add("iIntrvl21", typeof(int));
                temptable.Columns.Add("iIntrvl22", typeof(int));
                temptable.Columns.Add("iIntrvl23", typeof(int));
                // Column order must match the positional values in Rows.Add below: 24 hours first,
                // then the id.
                temptable.Columns.Add("iDailyPatternId", typeof(int));
                
                // Order matters: the first call builds the arrays that the other two read.
                sEntranceTimeList(sCpId);
                GetUsrAtHomeLst(sCpId);
                SaveUpdates(sCpId, ref temptable_t);

                foreach (var t in temptable_t)
                {
                    temptable.Rows.Add(
                        t.Value[0], t.Value[1], t.Value[2], t.Value[3], t.Value[4],
                        t.Value[5], t.Value[6], t.Value[7], t.Value[8], t.Value[9],
                        t.Value[10], t.Value[11], t.Value[12], t.Value[13], t.Value[14],
                        t.Value[15], t.Value[16], t.Value[17], t.Value[18], t.Value[19],
                        t.Value[20], t.Value[21], t.Value[22], t.Value[23], t.Key);
                }

                SqlDatabase cDbConnett = null;
          
                try
                {
                    cDbConnett = new SqlDatabase();
                               
                    logger.Debug($"Update DailyPatternTbl by SP ...");
                    // The whole table goes to the DailyPatternTblSPBulk stored procedure in one
                    // call, even when it has no rows.
                    var bIsOk = cDbConnett.updateStoredProcedure(temptable, @"DailyPatternTblSPBulk");
                    // Waits for the bulk work to finish before the result is checked and the
                    // connection is closed in finally.
                    cDbConnett.wait4BulkEnd();
                    if (!bIsOk)
                    {
                        logger.ErrorWithoutException("", $"Update DailyPatternTbl finish with Error");
                    }
                               
                }
                catch (System.Exception exception)
                {
                    logger.Error(exception, "Update");
                }
                finally
                {
                    cDbConnett.DbClose();
                }
            }                
            
            logger.Info($"Update UserPrsnce sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Count() - 1]}", true, MethodPhase.End);
        }
    }

}
