/*
 * Builds hour-by-hour activity histograms for each cp and device, grades how consistently activity
 * falls in each hour, groups neighbouring hours into high- and low-activity segments, and feeds
 * stored results into web and spreadsheet reports. Update calls ActvtHistogram once or twice
 * (all-week and/or per weekday) and then SaveGroups. ActvtHistogram loads cps through getCpLst and
 * devices through getLogicDvs, writes 24 hourly StdPtrnTbl rows per pair, and then runs
 * IdentifyActvt twice, which regrades growing ranges through getGroupGrade and stores thresholds
 * through SaveReportRules. Start reads the stored rows back into StaticWebReportCls. The
 * constructor's modes pick the source table and the AnalysisTypeId on every row, and failures are
 * appended to sErrMsg instead of being thrown.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;


namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// Keeps the three modes chosen at construction plus the cActvtHistFinal buffer that Start and
    /// SaveFinalGradeRslts share; every public entry point catches its own exceptions, so callers
    /// check sErrMsg afterwards.
    /// </summary>
    public class ActvtHistogramCls : UpdateAnalysisConstants
    {
        /// <summary>
        /// Collects the text of every caught exception; each catch appends with +=, so messages
        /// from successive calls pile up in one string.
        /// </summary>
        string errMsg;

        /// <summary>
        /// Callers read this after Update or Start, because no method in the class lets an
        /// exception escape.
        /// </summary>
        public string sErrMsg
        {
            get
            { return errMsg; }
            set
            { errMsg = value; }
        }
        private DateTime actvtStart;

        private DateTime eActvtStart
        {
            get
            { return actvtStart; }
            set
            { actvtStart = value; }
        }
        /// <summary>
        /// ACTVT mode reads point events from ActvtTbl by their [DateTime]; ACTION reads ActionTbl
        /// and any other mode reads ClusterTbl, both as Start/End intervals with a Duration.
        /// </summary>
        private E_ActvtHistMode histoMode;

        private E_ActvtHistMode eHistoMode
        {
            get
            { return histoMode; }
            set
            { histoMode = value; }
        }
        /// <summary>
        /// Update compares this against 0, E_ANALYSIS_MODE_UPATE_ALL and
        /// E_ANALYSIS_MODE_GRP_BY_DY_IN_WK to decide which histogram passes run.
        /// </summary>
        private E_ActvtAnalysisMode analysisMode;

        private E_ActvtAnalysisMode eAnalysisMode
        {
            get
            { return analysisMode; }
            set
            { analysisMode = value; }
        }
        /// <summary>
        /// Start only does work for E_ACTVT_HIST_OUTPUT_HISTOGRAM, and Update runs SaveGroups only
        /// when this is 0.
        /// </summary>
        private E_ActvtHistOutput histOutput;

        private E_ActvtHistOutput eHistOutput
        {
            get
            { return histOutput; }
            set
            { histOutput = value; }
        }
        /// <summary>
        /// Results for one cp at a time; the last element is always the one being filled,
        /// SaveFinalGradeRslts appends a fresh empty element after filling it, and Start hands the
        /// array to FinalReport whenever the cp changes.
        /// </summary>
        private C_ActvtHistFinal[] actvtHistFinal;

        private C_ActvtHistFinal[] cActvtHistFinal
        {
            get
            { return actvtHistFinal; }
            set
            { actvtHistFinal = value; }
        }
        /// <summary>
        /// Taken from the hist mode's integer value; that integer is written to AnalysisTypeId and
        /// iActivityTypeId and used in every delete and select, which keeps the modes' rows apart.
        /// </summary>
        private E_ActvtAnalysisType analysisType;

        private E_ActvtAnalysisType sAnalysisType
        {
            get
            { return analysisType; }
            set
            { analysisType = value; }
        }
        /// <summary>
        /// Minutes per day; stepped by HIST_INTRVL (60) this gives 24 hourly slots per cp and
        /// device.
        /// </summary>
        private const int H24_MNT = 1440;
        /// <summary>
        /// Group id meaning "not split by weekday"; weekday groups use the DATEPART(WEEKDAY) value,
        /// so per-weekday rows carry group ids of at most 7.
        /// </summary>
        private const int ALL_WEEK_GROUP_ID = 8;
        /// <summary>
        /// Caps how many sOptHistRep entries the report loops look at.
        /// </summary>
        private const int MAX_SCENARIOS = 5;

        private const bool COUNT_DAYS_AT_HOME = true;
        private const string OPEN_SIG_ID = "1";
        private const int HIST_INTRVL = 60;

        private const int DEFAULT_SET_ID = 1;
        /// <summary>
        /// A cp qualifies for the all-week pass only with more than 90 distinct presence days
        /// inside the four-month window.
        /// </summary>
        private const int MIN_UPDT_DYS_CNT = 90;
        /// <summary>
        /// For the per-weekday pass a cp needs more than 16 distinct days of that weekday; a window
        /// of roughly 120 days holds about 17 of each weekday, so almost every occurrence must have
        /// presence.
        /// </summary>
        private const int MIN_UPDT_DYWK_CNT = 16;
        /// <summary>
        /// A range whose grade reaches 90 is accepted at once in IdentifyActvt.
        /// </summary>
        private const int ACTVT_GRP_MIN_GRD = 90;
        /// <summary>
        /// A plateau stop in IdentifyActvt's first block needs a grade above 87.
        /// </summary>
        private const int ACTVT_GRP_MIN_BST_GRD = 87;
        private const int DLY_FUNC_ID = 1;
        private const string SIG_COND = "";
        private const string A_DY_WK_COND = "";
        private const string S_DY_WK_COND = "";
        private const string P_DY_WK_COND = "";
        /// <summary>
        /// The analysis type is the same integer as the hist mode, so ACTVT, ACTION and cluster
        /// runs each write under their own AnalysisTypeId.
        /// </summary>
        public ActvtHistogramCls(E_ActvtHistMode eHstMode, E_ActvtAnalysisMode eAnlsisMode, E_ActvtHistOutput eOutput)
        {
            sAnalysisType = (E_ActvtAnalysisType)eHstMode.GetHashCode();
            eHistoMode = eHstMode;
            eAnalysisMode = eAnlsisMode;
            eHistOutput = eOutput;
        }

        /// <summary>
        /// Reads one setting from the fixed Phase1 XML configuration through XmlData and returns it
        /// as text; callers pass it to int.Parse, so a non-numeric value throws in the caller.
        /// </summary>
        private string GetStdPtrnTrshHld()
        {
            string lsTrshHld = "";
            Phase1Cls cPhase1Cnfig = new Phase1Cls();

            XmlData cXmlDatas = new XmlData(cPhase1Cnfig.Phase1FixedCnfig);
            lsTrshHld = cXmlDatas.XmlRead("/fixed_cnfig/cd[id", cPhase1Cnfig.iXmlCnfigId, 4);
            return lsTrshHld;
        }

        /// <summary>
        /// Returns the number of distinct clusters whose time-of-day span contains sCalTime1, and 0
        /// in any mode other than cluster or when no row comes back. sDyOfWkCond is appended as is,
        /// so it must be empty or start with " AND".
        /// </summary>
        private int CountUniqueGrpActvt(ref SqlDatabase cDbConnett, ref SqlDataReader DbRder, string sCalTime1, string sDyOfWkCond)
        {
            int iCntVal = 0;
            if (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_CLUSTER)
            {
                // Style 108 turns a datetime into zero-padded hh:mi:ss text, so the BETWEEN
                // compares time of day as strings, which sorts correctly only because both sides
                // use that same padded form.
                DbRder = cDbConnett.SelectData("ActvtTbl INNER JOIN ClusterTbl ON ActvtTbl.ClusterId = ClusterTbl.ClusterId", "count(distinct(ActvtTbl.ClusterId))",
                    "('" + sCalTime1 + "' BETWEEN   convert(varchar, ClusterTbl.StartTime, 108) AND convert(varchar, ClusterTbl.EndTime, 108) ) " + sDyOfWkCond, "");
                if (DbRder != null)
                {
                    if (DbRder.Read())
                    {
                        iCntVal = (DbRder.GetInt32(0));
                        DbRder.Close();
                    }
                }
            }

            return iCntVal;
        }



        /// <summary>
        /// Turns every ActvtLogicTbl row of the set into a device/minimum-duration test joined by
        /// OR; for rows (3,10) and (5,0) the result is " AND (( [iDevId]=3 AND [Duration] &gt; 10)
        /// OR ( [iDevId]=5 AND [Duration] &gt; 0))". With no rows, or when the query fails, it
        /// returns "".
        /// </summary>
        private string GetLogicCond(ref SqlDatabase cDbConnett, int iSetId)
        {
            string lsCond = "";
            SqlDataReader DbRder = null;
            DbRder = null;
            string sVal = "";
            try
            {
                DbRder = cDbConnett.SelectData("[ActvtLogicTbl]", "[iDevId],[iMinDuration]", "iSetId=" + iSetId, "");
                if (DbRder != null)
                {
                    while (DbRder.Read())
                    {
                        // Adds " OR " only between terms, never in front of the first one.
                        sVal += sVal == "" ? "" : " OR ";
                        sVal += "( [iDevId]=" + DbRder.GetInt32(0) + " AND [Duration] > " + DbRder.GetInt32(1) + ")";
                    }
                    DbRder.Close();
                }
            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();
                if (DbRder != null)
                    DbRder.Close();
            }
            if (sVal != "")
            {
                // Wrapping in parentheses keeps the OR list from binding to whatever condition the
                // caller writes before it.
                sVal = " AND (" + sVal + ")";
            }
            lsCond = sVal;

            return lsCond;
        }

        /// <summary>
        /// Builds " AND ( [f]=a OR [f]=b ...)" from the array; for {4,7} and "iCpId" it gives " AND
        /// ( [iCpId]=4 OR [iCpId]=7)". An empty array gives "", and a null array ends in the catch
        /// and also gives "".
        /// </summary>
        private string GetCpCond(int[] pCp, string sfldNm)
        {
            string lsCond = "";
            string sVal = "";
            int i;
            try
            {
                for (i = 0; i < pCp.Length; i++)
                {
                    sVal += sVal == "" ? "" : " OR ";
                    sVal += " [" + sfldNm + "]=" + pCp[i];
                }
            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();
            }
            if (sVal != "")
            {
                sVal = " AND (" + sVal + ")";
            }
            lsCond = sVal;

            return lsCond;
        }

        /// <summary>
        /// Fills three parallel arrays, one entry per qualifying row: the cp id, its count of
        /// distinct presence days since dDtWnd, and its group id. The caller passes null arrays,
        /// since rows are written from index 0. In the weekday pass the query groups by CpId and
        /// weekday, so one cp can appear up to seven times, each time with its own weekday group.
        /// The return is the array length, and 0 when no row qualifies.
        /// </summary>
        private int getCpLst(ref SqlDatabase cDbConnett, ref int[] pCp, ref int[] iGrp, ref int[] iTtlDys, DateTime dDtWnd, string DayOfAweek, int iSetId)
        {
            int iCnt = 0;
            SqlDataReader DbRder;
            DbRder = null;
            iCnt = 0;
            try
            {
                if (DayOfAweek != "AllWeek")
                {
                    // Style 103 renders only the date, so COUNT(DISTINCT ...) counts calendar days
                    // rather than presence records; HAVING keeps a (cp, weekday) pair only above
                    // MIN_UPDT_DYWK_CNT days.
                    DbRder = cDbConnett.SelectData("[ActvtUsrPrsnceTbl]", "CpId,COUNT(DISTINCT(convert(varchar,[PrsnceTimeDate] , 103))) AS iCnt,DATEPART(WEEKDAY,[PrsnceTimeDate]) AS WkDy",
                        "[PrsnceTimeDate] >'" + string.Format("{0:yyyy-MM-dd}", dDtWnd) + " 00:00:00' GROUP BY CpId, DATEPART(WEEKDAY,[PrsnceTimeDate])  HAVING COUNT(DISTINCT(convert(varchar,[PrsnceTimeDate] , 103))) >" + MIN_UPDT_DYWK_CNT, "CpId");
                }
                else
                {
                    // The all-week form groups by cp alone and requires more than MIN_UPDT_DYS_CNT
                    // distinct days.
                    DbRder = cDbConnett.SelectData("[ActvtUsrPrsnceTbl]", "CpId,COUNT(DISTINCT(convert(varchar,[PrsnceTimeDate] , 103))) AS iCnt ",
                        "[PrsnceTimeDate] >'" + string.Format("{0:yyyy-MM-dd}", dDtWnd) + " 00:00:00' GROUP BY CpId  HAVING COUNT(DISTINCT(convert(varchar,[PrsnceTimeDate] , 103))) >" + MIN_UPDT_DYS_CNT, "CpId");
                }
                if (DbRder != null)
                {
                    UtilCls cUtils = new UtilCls();
                    int i = 0;
                    while (DbRder.Read())
                    {
                        // Each row grows every array by one element; a null array first becomes a
                        // one-element array, so index i is always in range.
                        pCp = pCp == null ? new int[1] : (int[])cUtils.ResizeArray(pCp, pCp.Count() + 1);
                        iTtlDys = iTtlDys == null ? new int[1] : (int[])cUtils.ResizeArray(iTtlDys, iTtlDys.Count() + 1);
                        iGrp = iGrp == null ? new int[1] : (int[])cUtils.ResizeArray(iGrp, iGrp.Count() + 1);
                        pCp[i] = DbRder.GetInt32(0);
                        iTtlDys[i] = DbRder.GetInt32(1);
                        // The all-week pass has no weekday column, so every row gets group 8;
                        // otherwise the weekday number from the third column is used.
                        iGrp[i] = DayOfAweek == "AllWeek" ? ALL_WEEK_GROUP_ID : DbRder.GetInt32(2);
                        i++;
                    }
                    iCnt = pCp.Length;
                    DbRder.Close();
                }
            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();

                if (DbRder != null)
                    DbRder.Close();
            }

            return iCnt;
        }

        /// <summary>
        /// Loads the devices of logic set iSetId that have sequence id 1, together with their
        /// minimum durations, as parallel arrays so that pDur[i] belongs to pDvs[i]; returns how
        /// many were found, or 0.
        /// </summary>
        private int getLogicDvs(ref SqlDatabase cDbConnett, ref int[] pDvs, ref int[] pDur, int iSetId)
        {
            int iCnt = 0;
            SqlDataReader DbRder;
            DbRder = null;
            iCnt = 0;
            try
            {
                DbRder = cDbConnett.SelectData("[ActvtLogicTbl]", "[iDevId],[iMinDuration]", "iSetId=" + iSetId + " AND [iSequenceId] = 1", "");
                if (DbRder != null)
                {
                    UtilCls cUtils = new UtilCls();
                    int i = 0;
                    while (DbRder.Read())
                    {
                        pDvs = pDvs == null ? new int[1] : (int[])cUtils.ResizeArray(pDvs, pDvs.Count() + 1);
                        pDur = pDur == null ? new int[1] : (int[])cUtils.ResizeArray(pDur, pDur.Count() + 1);
                        pDvs[i] = DbRder.GetInt32(0);
                        pDur[i] = DbRder.GetInt32(1);

                        i++;
                    }
                    iCnt = pDvs.Length;
                    DbRder.Close();
                }
            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();

                if (DbRder != null)
                    DbRder.Close();
            }

            return iCnt;
        }


        /// <summary>
        /// Grades one time range for a cp and device from 0 to 100: it counts distinct days with
        /// activity in the range since dDtWnd, caps that at iContAtHome, and weights the ratio by
        /// how large iContAtHome is against iMaxTotalDays. For example 30 active days, 40 days at
        /// home and 100 total days give 0.75 × 0.4 = 0.3, so 30. Any failure returns 0.
        /// </summary>
        private int getGroupGrade(ref SqlDatabase cDbConnett, string sCalTime1, string sCalTime2, string sCpId, string sDvId, int iDvMinDurCnfg, int iDyOfWk, int iContAtHome, int iMaxTotalDays, DateTime dDtWnd)
        {
            int iVal = 0;
            SqlDataReader DbRder;
            DbRder = null;
            int itotDys;
            float Actvt, Val;
            string sDyOfWk;
            float fVal;
            DbRder = null;
            itotDys = 0;
            fVal = 0;
            Actvt = 0;
            sDyOfWk = "";
            Val = 0;
            try
            {
                // The range is treated as crossing midnight when the start hour is after the end
                // hour (22:00:00 to 02:00:00) or the start hour is 0; it is then tested as two
                // pieces, start to 23:59:59 and 00:00:00 to end.
                bool bDtVal = (int.Parse(sCalTime1.Substring(0, 2)) > int.Parse(sCalTime2.Substring(0, 2))
                    || int.Parse(sCalTime1.Substring(0, 2)) == 0);
                // ACTVT rows are points and count when their time falls in [start, end). Interval
                // rows count when either end lies inside the range or the range's start or end
                // lies inside the interval, which covers every kind of overlap; they must also
                // have Duration above the device minimum.
                sDyOfWk = eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? "( convert(varchar, [DateTime], 108) >= '" + sCalTime1 + "' AND   convert(varchar, [DateTime], 108) <  '" + sCalTime2 + "' ) "
                    + "AND  [ActvtDevId] = " + sDvId + " AND [CpId]=" + sCpId + " AND [DateTime]>'" + string.Format("{0:yyyy-MM-dd}", dDtWnd) + " 00:00:00' "
                    : "( "
                    + (bDtVal ? "( convert(varchar, [StartTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '23:59:59' ) OR ( convert(varchar, [EndTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '23:59:59') "
                 + " OR ( convert(varchar, [StartTime], 108 ) BETWEEN '00:00:00' AND '" + sCalTime2 + "' ) OR ( convert(varchar, [EndTime], 108 ) BETWEEN   '00:00:00' AND '" + sCalTime2 + "') "
                    : "( convert(varchar, [StartTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '" + sCalTime2 + "' ) OR ( convert(varchar, [EndTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '" + sCalTime2 + "') "
                    + " OR (  '" + sCalTime1 + "' BETWEEN   convert(varchar, [StartTime], 108 ) AND convert(varchar, [EndTime], 108 )) OR (  '" + sCalTime2 + "' BETWEEN   convert(varchar, [StartTime], 108 ) AND convert(varchar, [EndTime], 108 )) ")
                    + ")   AND  [iDevId] = " + sDvId + " AND [iCpId]=" + sCpId + " AND [StartTime]>'" + string.Format("{0:yyyy-MM-dd}", dDtWnd)
                + " 00:00:00'  AND Duration>" + iDvMinDurCnfg;

                // The inner select yields one row per distinct date (style 103), so the outer
                // COUNT is the number of days with matching activity.
                DbRder = cDbConnett.SelectData(eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? "(SELECT DISTINCT(convert(varchar, [DateTime], 103)) AS dDt,[CpId] FROM [ActvtTbl] WHERE " + sDyOfWk + ") AS derivedtbl_1"
                    : "(SELECT DISTINCT(convert(varchar, [StartTime], 103)) AS dDt ,[iCpId] FROM " + (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTION ? "[ActionTbl] " : "[ClusterTbl] ") + "WHERE " + sDyOfWk + ") AS derivedtbl_1"
                    , "COUNT(dDt) AS iCnt", "", "");
                if (DbRder.Read())
                {

                    itotDys = DbRder.GetInt32(0);
                    // The cap keeps the ratio at most 1 even when more active days than home days
                    // are found.
                    itotDys = itotDys > iContAtHome ? iContAtHome : itotDys;
                    fVal = (float)(iContAtHome > 0 ? Convert.ToSingle(itotDys) / Convert.ToSingle(iContAtHome) : 0.0);
                    // Val measures how much of the whole period the days at home cover, and is 0
                    // when there are no days at home.
                    Val = (float)(iContAtHome > 0 ? Convert.ToSingle(iContAtHome) / Convert.ToSingle(iMaxTotalDays) : 0.0);
                    // Step weight: below 0.2 the grade is dropped to 0, from 0.2 to 0.5 the ratio
                    // is used as is, and above 0.5 full weight 1 applies. For example 60 of 100
                    // days gives 1.0, 15 of 100 gives 0.
                    Val = Val < 0.2 ? 0.0f : (Val <= 0.5 ? Val : 1.0f);

                    Actvt = fVal * Val;

                    Actvt *= 100f;
                }
                if (DbRder != null)
                    DbRder.Close();

            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();

                if (DbRder != null)
                    DbRder.Close();
            }
            // The cast truncates, so 29.9 becomes 29.
            iVal = (int)Actvt;


            return iVal;
        }


        /// <summary>
        /// Repeatedly takes the best-graded hourly row still in the pool, grows it into a range of
        /// consecutive hours, stores it as a segment and marks its rows, until the best remaining
        /// grade is 0 or no row is left. Growth steps one hour toward the neighbour with the higher
        /// grade and regrades through getGroupGrade until the grade reaches 90, both neighbours are
        /// 5 or less, the range wraps onto itself, or the first block levels off. Neighbours are
        /// found by id arithmetic, which depends on ActvtHistogram inserting the 24 rows of a
        /// cp/device in hour order with consecutive ids.
        /// </summary>
        private void IdentifyActvt(ref SqlDatabase cDbConnett, string sCpId, string sDevId,
            int iWkDyGrpId, DateTime dDtWnd, int iDvRlDur, bool bActvthigh)
        {
            SqlDataReader DbRder;
            DbRder = null;
            DateTime stTm, endTm;
            int iS, iE, iPrv, iNxt;
            int iPrvVal, iNxtval, iGrdVal;
            int iDyOfWk, iTtlDys;
            string sActvt;
            long l1, l2;
            bool bVal, bBrk, bFrst, b1HrBlk;

            try
            {
                stTm = DateTime.Now;
                endTm = DateTime.Now;
                iS = 0;
                iE = 0;
                iPrv = 0;
                iNxt = 0;
                iPrvVal = 0;
                iNxtval = 0;
                iDyOfWk = 0;
                iTtlDys = 0;
                // The high pass ranks by iActvtGrade and takes rows with GrpId 0; the low pass
                // ranks by iInactvtGrade and takes rows with GrpId -1, the value ActvtHistogram
                // gives leftover rows between the two passes.
                sActvt = bActvthigh ? "[iActvtGrade]" : "[iInactvtGrade]";
                string sGrp = bActvthigh ? "[GrpId]=0" : "[GrpId]=-1";
                iGrdVal = 0;
                bVal = false;
                bBrk = true;
                bFrst = true;
                b1HrBlk = true;
                do
                {
                    bBrk = true;
                    // The MAX subquery picks the top grade within the pool; several rows can share
                    // it, and only the first one read becomes the seed.
                    DbRder = cDbConnett.SelectData("[StdPtrnTbl]", "[ActvtStdPtrnTblId],[sTime],[eTime],"
                        + sActvt + ",[iCountAtHome],[iGrpTotalDys]", " " + sActvt + " IN (SELECT MAX(" + sActvt + ") AS iMAX FROM [StdPtrnTbl] WHERE [iCpId]=" + sCpId + " AND [AnalysisTypeId] = " + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId]=" + iWkDyGrpId + " AND [iDevId]="
                        + sDevId + " AND " + sGrp + ") AND [iCpId]=" + sCpId + " AND [AnalysisTypeId] = " + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId]=" + iWkDyGrpId + " AND [iDevId]=" + sDevId + " AND " + sGrp, "");
                    if (DbRder != null)
                    {
                        if (DbRder.Read())
                        {
                            stTm = (Convert.ToDateTime((DbRder.GetString(1)).Trim()));
                            endTm = (Convert.ToDateTime((DbRder.GetString(2)).Trim()));
                            iS = (DbRder.GetInt32(0));
                            iE = (DbRder.GetInt32(0));
                            // iPrv tracks the grade of the growing range, while iNxt keeps the
                            // seed's grade for the extension step further down.
                            iPrv = iNxt = DbRder.GetInt32(3);
                            iDyOfWk = DbRder.GetInt32(4);
                            iTtlDys = DbRder.GetInt32(5);
                            // A best remaining grade of 0 means nothing useful is left, so the
                            // outer do loop ends after this pass.
                            bBrk = iPrv == 0;
                        }
                        DbRder.Close();
                        bVal = false;
                        while (!bVal && !bBrk)
                        {
                            // A seed already at or above ACTVT_GRP_MIN_GRD is accepted as it
                            // stands.
                            if (iPrv >= ACTVT_GRP_MIN_GRD)
                            {
                                bVal = true;
                            }
                            else
                            {
                                // The previous hour's row id is iS-1, except that the 00:00 row
                                // wraps to iS+23, the 23:00 row of the same cp/device block; for
                                // example id 100 at 00:00 looks at 123.
                                iPrvVal = cDbConnett.GetId("[StdPtrnTbl]", sActvt, "[ActvtStdPtrnTblId]="
                                    + ((stTm.Hour == 0) ? (iS + 23) : (iS - 1)) + " AND  " + sGrp);
                                // The next hour's id is iE+1, except that a range ending at 23:59
                                // wraps back 23 rows to the 00:00 row.
                                iNxtval = cDbConnett.GetId("[StdPtrnTbl]", sActvt, "[ActvtStdPtrnTblId]="
                                    + ((endTm.Hour == 23 & endTm.Minute == 59) ? (iE - 23) : (iE + 1)) + " AND  " + sGrp);
                                // The range stops without becoming a segment when both neighbours
                                // are nearly empty (5 or less), or, after the first step, when its
                                // start and end hours meet, meaning it has gone all the way around
                                // the clock.
                                if ((iPrvVal <= 5 && iNxtval <= 5) || (!bFrst && stTm.Hour == endTm.Hour))
                                {
                                    bVal = true;
                                    // A negative value means no segment is inserted, but it is
                                    // still written to GrpId below: -1 takes rows out of the high
                                    // pool (0) and still lets them reach the low pass, while -2
                                    // takes them out of the low pool (-1).
                                    iGrdVal = bActvthigh ? -1 : -2;
                                }
                                else if (iPrvVal > iNxtval)
                                {
                                    // The range grows toward the higher neighbour; going back from
                                    // 00:00 jumps to 23:00 of the same date and moves the id by
                                    // +23.
                                    if (stTm.Hour == 0)
                                    {
                                        stTm = stTm.AddHours(23);
                                        iS += 23;
                                    }
                                    else
                                    {
                                        stTm = stTm.AddHours(-1);
                                        iS--;
                                    }
                                    l1 = cDbConnett.GetId("[StdPtrnTbl]", "[iCountAtHome]", "[ActvtStdPtrnTblId]=" + iS);
                                    // iDyOfWk keeps the largest iCountAtHome seen across the range
                                    // and serves as the day count for regrading.
                                    iDyOfWk = iDyOfWk < l1 ? (int)l1 : iDyOfWk;
                                }
                                else
                                {
                                    if (endTm.Hour == 23 && endTm.Minute == 59)
                                    {
                                        // An end of 23:59 wraps to 00:59 and the id moves back 23
                                        // rows; the next step below turns 00:59 into 02:00 (01:59
                                        // plus one minute).
                                        endTm = endTm.AddHours(-23);
                                        iE -= 23;
                                    }
                                    else
                                    {
                                        endTm = endTm.AddHours(1);
                                        iE += 1;
                                        // Adding an hour to a 23:00 end gives 00:00 of the next
                                        // day, so one minute is taken off to keep 23:59 of the
                                        // same day as the last end.
                                        if (endTm.Hour == 0) endTm = endTm.AddMinutes(-1);
                                        else if (endTm.Minute == 59) endTm = endTm.AddMinutes(1);
                                    }
                                    l1 = cDbConnett.GetId("[StdPtrnTbl]", "[iCountAtHome]", "[ActvtStdPtrnTblId]=" + iE);
                                    iDyOfWk = iDyOfWk < l1 ? (int)l1 : iDyOfWk;
                                }
                                // The old grade is kept so the plateau test can compare it with
                                // the regraded range.
                                iPrvVal = iPrv;
                                iPrv = getGroupGrade(ref cDbConnett, string.Format("{0:HH:mm:ss}", stTm), string.Format("{0:HH:mm:ss}", endTm), sCpId, sDevId, iDvRlDur, 0, iDyOfWk, iTtlDys, dDtWnd);
                                // In the low pass the grade is inverted (100 - x), so "higher"
                                // always means a better fit for the pass being run.
                                iPrv = bActvthigh ? iPrv : 100 - iPrv;
                                // Only while b1HrBlk is set (until the first segment is saved) can
                                // a range stop because its grade moved by 2 or less while above
                                // 87.
                                if (b1HrBlk && Math.Abs(iPrv - iPrvVal) <= 2 && iPrv > ACTVT_GRP_MIN_BST_GRD)
                                    bVal = true;
                            }
                            bFrst = false;
                        }
                        if (bVal == true)
                        {
                            // Ranges that stopped as empty (negative iGrdVal) skip the extension
                            // and the insert.
                            if (iGrdVal >= 0)
                            {
                                l1 = 0;
                                l2 = 0;
                                // Pushes the end forward while the next hour's grade stays within
                                // 15 of the seed grade iNxt; for seed 80, a neighbour at 70 is
                                // absorbed and one at 60 stops the loop. The break checks keep the
                                // end from running into the start hour or past midnight when the
                                // range starts at 00:00.
                                while (l2 <= 15)
                                {
                                    if (endTm < stTm)
                                    {
                                        DateTime tmtm = endTm.AddHours(1);
                                        if (tmtm.Hour == stTm.Hour) break;
                                    }
                                    DateTime tmtm1 = endTm.AddHours(1);
                                    if (tmtm1.Hour == 0 && stTm.Hour == 0) break;
                                    l1 = cDbConnett.GetId("[StdPtrnTbl]", sActvt, "[ActvtStdPtrnTblId]="
                                   + ((endTm.Hour == 23 & endTm.Minute == 59) ? (iE - 23) : (iE + 1)) + " AND  " + sGrp);
                                    l2 = Math.Abs(iNxt - l1);
                                    if (l2 <= 15)
                                    {
                                        if (endTm.Hour == 23 && endTm.Minute == 59)
                                        {
                                            endTm = endTm.AddHours(-23);
                                            iE -= 23;
                                        }
                                        else if (endTm.Minute == 59)
                                        {
                                            // A 59-minute end left by the wrap (for example 00:59)
                                            // is rounded up to the full hour without moving iE.
                                            endTm = endTm.AddMinutes(1);
                                        }
                                        else
                                        {
                                            endTm = endTm.AddHours(1);
                                            iE += 1;
                                            if (endTm.Hour == 0) endTm = endTm.AddMinutes(-1);
                                        }
                                    }
                                }
                                l1 = 0;
                                l2 = 0;
                                // Same extension at the start side: pulls the start back while the
                                // previous hour's grade stays within 15 of the seed grade.
                                while (l2 <= 15)
                                {
                                    if (endTm < stTm)
                                    {
                                        DateTime tmtm = endTm.AddHours(1);
                                        if (tmtm.Hour == stTm.Hour) break;
                                    }
                                    DateTime tmtm1 = endTm.AddHours(1);
                                    if (tmtm1.Hour == 0 && stTm.Hour == 0) break;
                                    l1 = cDbConnett.GetId("[StdPtrnTbl]", sActvt, "[ActvtStdPtrnTblId]="
                                  + ((stTm.Hour == 0) ? (iS + 23) : (iS - 1)) + " AND " + sGrp);
                                    l2 = Math.Abs(iNxt - l1);
                                    if (l2 <= 15)
                                    {
                                        if (stTm.Hour == 0)
                                        {
                                            stTm = stTm.AddHours(23);
                                            iS += 23;
                                        }
                                        else
                                        {
                                            stTm = stTm.AddHours(-1);
                                            iS--;
                                        }
                                    }
                                }
                            }
                            // Regrades the final range; this value is stored as the segment's
                            // Consistence.
                            iPrv = getGroupGrade(ref cDbConnett, string.Format("{0:HH:mm:ss}", stTm), string.Format("{0:HH:mm:ss}", endTm), sCpId, sDevId, iDvRlDur, 0, iDyOfWk, iTtlDys, dDtWnd);
                            iPrv = bActvthigh ? iPrv : 100 - iPrv;
                            // When iS ≤ iE the range is one run of ids and a single update marks
                            // it; otherwise it crosses midnight and is marked as two runs.
                            if (iS <= iE)
                            {
                                if (iGrdVal >= 0)
                                {
                                    // Insert returns the new segment id, which then replaces GrpId
                                    // on the range's rows so they leave the pool and the next pass
                                    // of the do loop finds a different maximum. stTm and endTm
                                    // carry the date they were created with, so the stored times
                                    // include that date.
                                    iGrdVal = cDbConnett.Insert("[ActvtSegmentTbl]", "[iCpId],[iDevId] ,[iActivityTypeId],[StdPtrnGrpTypeId],[StartTime],[EndTime],[bActvthigh],[Consistence]",
                                        sCpId + "," + sDevId + "," + sAnalysisType.GetHashCode() + "," + iWkDyGrpId + ",'" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", stTm)
                                         + "','" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", endTm) + "'," + (bActvthigh ? "1" : "0") + "," + iPrv, "[iActvtSegmentId]");
                                    // SaveReportRules takes its parameters by position: the group
                                    // id lands in its iDyOfWk and the day count in its iDysAtHm.
                                    SaveReportRules(ref cDbConnett, string.Format("{0:HH:mm:ss}", stTm), string.Format("{0:HH:mm:ss}", endTm), sCpId, sDevId, iDvRlDur, iWkDyGrpId, dDtWnd, iDyOfWk, bActvthigh, iGrdVal);

                                }
                                cDbConnett.UpdateTbl("[StdPtrnTbl]", "[GrpId]=" + iGrdVal, "[ActvtStdPtrnTblId]>=" + iS + " AND [ActvtStdPtrnTblId]<=" + iE);
                            }
                            else
                            {
                                if (iGrdVal >= 0)
                                {
                                    iGrdVal = cDbConnett.Insert("[ActvtSegmentTbl]", "[iCpId],[iDevId] ,[iActivityTypeId],[StdPtrnGrpTypeId],[StartTime],[EndTime],[bActvthigh],[Consistence]",
                                        sCpId + "," + sDevId + "," + sAnalysisType.GetHashCode() + "," + iWkDyGrpId + ",'" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", stTm)
                                        + "','" + string.Format("{0:yyyy-MM-dd HH:mm:ss}", endTm)
                                        + "'," + (bActvthigh ? "1" : "0") + "," + iPrv, "[iActvtSegmentId]");
                                    SaveReportRules(ref cDbConnett, string.Format("{0:HH:mm:ss}", stTm), string.Format("{0:HH:mm:ss}", endTm), sCpId, sDevId, iDvRlDur, iWkDyGrpId, dDtWnd, iDyOfWk, bActvthigh, iGrdVal);

                                }
                                // For a wrapped range, the first run goes from iS to the 23:00
                                // row, iS + (23 - start hour); the second run goes from the 00:00
                                // row, iE - end hour + 1, to iE. With base id 100, a range from
                                // 21:00 (id 121) to 03:00 (iE 102) marks 121–123 and 100–102.
                                l1 = iS + (23 - stTm.Hour);
                                cDbConnett.UpdateTbl("[StdPtrnTbl]", "[GrpId]=" + iGrdVal, "[ActvtStdPtrnTblId]>=" + iS + " AND [ActvtStdPtrnTblId]<=" + l1);
                                l1 = (endTm.Hour == 0) ? iE : iE - endTm.Hour + 1;
                                cDbConnett.UpdateTbl("[StdPtrnTbl]", "[GrpId]=" + iGrdVal, "[ActvtStdPtrnTblId]>=" + l1 + " AND [ActvtStdPtrnTblId]<=" + iE);
                            }
                            // Reset so the next seed starts as a normal range; clearing b1HrBlk
                            // turns off the plateau stop for every later segment.
                            iGrdVal = 0;
                            b1HrBlk = false;
                        }
                    }
                } while (!bBrk);
            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();
                if (DbRder != null)
                    DbRder.Close();
            }
        }



        /// <summary>
        /// For each "Count" or "Duration" rule linked to the device, with matching analysis type
        /// and direction, ranks the per-day sums inside the time range and stores two thresholds in
        /// RtConfigTbl with the segment id. Other rule names are passed over. The rule list is read
        /// on its own connection, cDbConnett1, while the per-day queries run on cDbConnett inside
        /// the loop.
        /// </summary>
        private void SaveReportRules(ref SqlDatabase cDbConnett, string sCalTime1, string sCalTime2, string sCpId, string sDvId, int iDvMinDurCnfg, int iDyOfWk, DateTime dDtWnd, int iDysAtHm, bool bActvthigh, int iSegMntId)
        {
            SqlDataReader DbRder, DbRder1;
            SqlDatabase cDbConnett1;
            DbRder = null;

            DbRder1 = null;
            cDbConnett1 = null;
            string sVal;
            int iPeak, iTnd;
            sVal = "";
            try
            {
                cDbConnett1 = new SqlDatabase();
                DbRder = cDbConnett1.SelectData("ActvtLogicTbl INNER JOIN ReportRulesTbl ON ActvtLogicTbl.iReportRulesetId = ReportRulesTbl.iReportRulesetId INNER JOIN RuleTbl ON ReportRulesTbl.iRuleId = RuleTbl.iRuleId"
                    , "RuleTbl.iRuleName,RuleTbl.iRuleId", "ActvtLogicTbl.iDevId=" + sDvId + " AND ActvtLogicTbl.iAnalysisTypeId=" + sAnalysisType.GetHashCode() + " AND [bActvthigh]=" + (bActvthigh ? "1" : "0"), "");
                sVal = "";
                int iRuleId = 0;
                while (DbRder.Read())
                {
                    sVal = "";
                    // The rule name decides what is summed per day: ActvtCount for "Count",
                    // Duration for "Duration".
                    if (DbRder.GetString(0).Trim() == "Count")
                    {
                        sVal = "convert(varchar, [StartTime], 103 ) AS dDt ,SUM([ActvtCount]) AS iSm";
                        iRuleId = DbRder.GetInt32(1);
                    }
                    if (DbRder.GetString(0).Trim() == "Duration")
                    {
                        sVal = "convert(varchar, [StartTime], 103 ) AS dDt ,SUM([Duration]) AS iSm";
                        iRuleId = DbRder.GetInt32(1);
                    }
                    if (sVal != "")
                    {
                        // Unlike getGroupGrade, a start hour of 0 does not by itself switch to the
                        // split midnight form here.
                        bool bDtVal = (int.Parse(sCalTime1.Substring(0, 2)) > int.Parse(sCalTime2.Substring(0, 2)));

                        // Builds the same point and interval range conditions as getGroupGrade,
                        // but the aggregates below always read ClusterTbl.
                        string sDyOfWk = eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? "( convert(varchar, [StartTime], 108) >= '" + sCalTime1 + "' AND   convert(varchar, [StartTime], 108) <  '" + sCalTime2 + "' ) "
                            + "AND  [iDevId] = " + sDvId + " AND [iCpId]=" + sCpId + " AND [StartTime]>'" + string.Format("{0:yyyy-MM-dd}", dDtWnd) + " 00:00:00' "
                            : "( "
                            + (bDtVal ? "( convert(varchar, [StartTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '23:59:59' ) OR ( convert(varchar, [EndTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '23:59:59') "
                         + " OR ( convert(varchar, [StartTime], 108 ) BETWEEN '00:00:00' AND '" + sCalTime2 + "' ) OR ( convert(varchar, [EndTime], 108 ) BETWEEN   '00:00:00' AND '" + sCalTime2 + "') "
                            : "( convert(varchar, [StartTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '" + sCalTime2 + "' ) OR ( convert(varchar, [EndTime], 108 ) BETWEEN   '" + sCalTime1 + "' AND '" + sCalTime2 + "') "
                            + " OR (  '" + sCalTime1 + "' BETWEEN   convert(varchar, [StartTime], 108 ) AND convert(varchar, [EndTime], 108 )) OR (  '" + sCalTime2 + "' BETWEEN   convert(varchar, [StartTime], 108 ) AND convert(varchar, [EndTime], 108 )) ")
                            + ")   AND  [iDevId] = " + sDvId + " AND [iCpId]=" + sCpId + " AND [StartTime]>'" + string.Format("{0:yyyy-MM-dd}", dDtWnd)
                        + " 00:00:00'  AND Duration>" + iDvMinDurCnfg;
                        iPeak = 0; iTnd = 0;
                        // One ranked day per 20 days at home, and at least 1; for 65 days iTopCnt
                        // is 3.
                        int iTopCnt = iDysAtHm > 20 ? iDysAtHm / 20 : 1;
                        DbRder1 = cDbConnett.SelectData("[ClusterTbl]", "TOP " + iTopCnt + " " + sVal, sDyOfWk + "  GROUP BY convert(varchar, [StartTime], 103 )", "iSm DESC");
                        // Rows arrive sorted by descending sum and the loop keeps only the last
                        // one, so iPeak is the iTopCnt-th highest daily sum (the 3rd highest for
                        // iTopCnt 3).
                        while (DbRder1.Read())
                        {

                            iPeak = DbRder1.GetInt32(1);
                        }
                        if (DbRder1 != null) DbRder1.Close();
                        DbRder1 = cDbConnett.SelectData("[ClusterTbl]", "TOP " + (iTopCnt * 3) + " " + sVal, sDyOfWk + "  GROUP BY convert(varchar, [StartTime], 103 )", "iSm ASC");
                        // In ascending order over 3 × iTopCnt rows, iTnd ends as the 3 ×
                        // iTopCnt-th lowest daily sum, the 9th lowest for iTopCnt 3; with no rows
                        // both stay 0.
                        while (DbRder1.Read())
                        {
                            iTnd = DbRder1.GetInt32(1);
                        }
                        if (DbRder1 != null) DbRder1.Close();
                        // Config type 1 stores the range times, trend, peak and rule id in the
                        // numbered config columns and links the row to the segment through
                        // IndicatorId.
                        cDbConnett.Insert("[RtConfigTbl]", "[iRtConfigType],[iCpId],[iDevId],[iCnfigVal2],[iCnfigVal3],[iCnfigVal4],[iCnfigVal5],[iCnfigVal6],[IndicatorId]",
                        1 + "," + sCpId + "," + sDvId + ",'" + sCalTime1 + "','" + sCalTime2 + "','" + iTnd + "','" + iPeak + "','" + iRuleId + "'," + iSegMntId, "[iRtConfigId]");
                    }
                }
                if (DbRder != null)
                    DbRder.Close();
                if (cDbConnett1 != null)
                    cDbConnett1.DbClose();
            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();
                if (cDbConnett1 != null)
                    cDbConnett1.DbClose();
                if (DbRder != null)
                    DbRder.Close();
                if (DbRder1 != null)
                    DbRder1.Close();
            }
        }


        /// <summary>
        /// Counts the at-home presence records of a cp since dDtWnd whose time-of-day span contains
        /// sCalTime1, limited to one weekday unless the group is 8. Only the count column is read,
        /// and 0 is returned on failure.
        /// </summary>
        private int GetDaysAtHome(ref SqlDatabase cDbConnett, string sCpId, string sDevId, int iWkDyGrpId, DateTime dDtWnd, string sCalTime1, string sCalTime2)
        {
            int i1 = 0;
            SqlDataReader DbRder;
            DbRder = null;
            int l1;
            string sDyOfWkCond;
            l1 = 0;
            DbRder = null;
            try
            {
                // Group 8 means all week and adds no filter; a weekday group becomes a
                // DATEPART(WEEKDAY) test with that number.
                sDyOfWkCond = iWkDyGrpId == ALL_WEEK_GROUP_ID ? "" : " AND (DATEPART(WEEKDAY,[PrsnceTimeDate])=" + iWkDyGrpId + ")";
                DbRder = cDbConnett.SelectData("[ActvtUsrPrsnceTbl]", "COUNT([ActvtUsrPrsnceId]),SUM([bIsAlone])", 
                    "('" + sCalTime1 + "' BETWEEN   convert(varchar, [PrsnceTimeDate], 108) AND  convert(varchar, [EndTimeDate], 108) ) " +
                    "and [bIsAtHome] = 1 and [CpId]= "+sCpId+" AND [PrsnceTimeDate] >'" + string.Format("{0:yyyy-MM-dd}", dDtWnd) + " 00:00:00'" + sDyOfWkCond, "");
                if (DbRder != null)
                {
                    if (DbRder.Read())
                    {
                        l1 = (DbRder.GetInt32(0));
                    }
                    if (DbRder != null)
                        DbRder.Close();
                }

            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();

                if (DbRder != null)
                    DbRder.Close();
            }
            i1 = l1;

            return i1;
        }

        /// <summary>
        /// Rebuilds every StdPtrnTbl row of this analysis type: for each cp/device pair it writes
        /// 24 hourly rows of activity grades over the last four months, deletes the pair's old
        /// segments, and runs the high and then the low segment search. "AllWeek" selects the
        /// all-week cp list; any other text selects the per-weekday list.
        /// </summary>
        private void ActvtHistogram(string DayOfAweek)
        {
            SqlDataReader DbRder;
            SqlDatabase cDbConnett;
            DbRder = null;
            cDbConnett = null;
            DateTime stDyTm, endDyTm;
            int iCnt1, iCnt, iGrdVal;
            float fgrpDys, fActvtGrd, fConsistence, ActvtCnt, RelCont;
            string sWnd, sCondition_, sTmWndow, sDyOfWkWise;
            TimeSpan tDif;
            int[] plCpId, plDvId, pltotalDys, pliGrp, plDur;
            int iDevCnt, iCpCnt;
            DateTime dDtWnd;
            int iStdPtrngTrshHld;
            int iStdPtrngMxListSz;

            // stDyTm starts at today's midnight and is never reset between pairs; it simply rolls
            // into the next day after 24 slots, which is harmless because only its time of day and
            // hour are used.
            stDyTm = Convert.ToDateTime("00:00:00");
            endDyTm = stDyTm.AddMinutes(HIST_INTRVL);
            iCnt1 = 0; iCnt = 0;
            iGrdVal = 0;
            fgrpDys = 0;
            fActvtGrd = 0;
            fConsistence = 0;
            ActvtCnt = 0;
            RelCont = 0;
            sTmWndow = "";
            sDyOfWkWise = "";
            sWnd = "";
            sCondition_ = "";
            try
            {
                // A non-numeric config value throws here, and the catch ends the run before
                // StdPtrnTbl is cleared.
                iStdPtrngMxListSz = int.Parse(GetStdPtrnTrshHld());
                iStdPtrngTrshHld = int.Parse(GetStdPtrnTrshHld());
                cDbConnett = new SqlDatabase();
                dDtWnd = DateTime.Now;
                // The window is four calendar months back, so iCnt is about 120 days and is the
                // upper bound for days at home in each slot.
                dDtWnd = dDtWnd.AddMonths(-4);
                tDif = DateTime.Now.Subtract(dDtWnd);
                iCnt = (int)tDif.TotalDays;
                // Clearing all rows of this analysis type first keeps the id ranges that
                // IdentifyActvt relies on free of stale rows.
                cDbConnett.DeleteFromTbl("[StdPtrnTbl]", "[AnalysisTypeId]=" + sAnalysisType.GetHashCode());
                plCpId = null;
                plDvId = null;
                pltotalDys = null;
                pliGrp = null;
                plDur = null;
                iDevCnt = getLogicDvs(ref cDbConnett, ref plDvId, ref plDur, DEFAULT_SET_ID);
                iCpCnt = getCpLst(ref cDbConnett, ref plCpId, ref pliGrp, ref pltotalDys, dDtWnd, DayOfAweek, DEFAULT_SET_ID);
                for (int i = 0; i < iCpCnt; i++)
                {
                    for (int v = 0; v < iDevCnt; v++)
                    {

                        for (int t = 0; t < H24_MNT; t += HIST_INTRVL)
                        {
                            sWnd = string.Format("{0:HH:mm:ss}", stDyTm);
                            sCondition_ = string.Format("{0:HH:mm:ss}", endDyTm);
                            // The last slot's end formats as 00:00:00, which would sort before its
                            // start; 23:59:59 keeps the range inside the day.
                            sCondition_ = sCondition_ == "00:00:00" ? "23:59:59" : sCondition_;
                            iGrdVal = 0;
                            fActvtGrd = 0;
                            fgrpDys = 0;
                            iCnt1 = 0;
                            fConsistence = 0;
                            RelCont = 100;
                            ActvtCnt = 100;
                            iGrdVal = GetDaysAtHome(ref cDbConnett, plCpId[i].ToString(), plDvId[v].ToString(), pliGrp[i], dDtWnd, sWnd, sCondition_);
                            // Days at home are capped at the window length so the reliability
                            // ratio below stays at most 1.
                            iGrdVal = iGrdVal > iCnt ? iCnt : iGrdVal;
                            sDyOfWkWise = "COUNT(dDt) AS iCnt";

                            // ACTVT mode tests event times in [start, end); other modes test the
                            // derived dtStartTime/dtEndTime against the slot with the four-way
                            // overlap test.
                            sTmWndow = eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? "( convert(varchar, [DateTime], 108) >= '" + sWnd + "' AND   convert(varchar, [DateTime], 108) <  '" + sCondition_ + "' ) "
                                + "AND  [ActvtDevId] = " + plDvId[v] + " AND [CpId]=" + plCpId[i] + " AND [DateTime]>'" + string.Format("{0:yyyy-MM-dd}", dDtWnd) + " 00:00:00' "
                                  : "( " + "( dtStartTime BETWEEN   '" + sWnd + "' AND '" + sCondition_ + "' ) OR ( dtEndTime   BETWEEN   '" + sWnd + "' AND '" + sCondition_ + "') "
                                     + " OR (  '" + sWnd + "' BETWEEN   dtStartTime AND dtEndTime ) OR (  '" + sCondition_ + "' BETWEEN   dtStartTime AND dtEndTime ) )";

                            // Intervals that cross midnight (start time of day after end) are
                            // clipped per slot: for slot hours up to 12 the start becomes
                            // 00:00:00, keeping the after-midnight part, and for later slots the
                            // end becomes 23:59:59. A 22:30–01:15 interval thus counts as
                            // 00:00–01:15 in the early slots and 22:30–23:59:59 in the late ones.
                            DbRder = cDbConnett.SelectData(eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? "(SELECT DISTINCT(convert(varchar, [DateTime], 103)) AS dDt,[CpId] FROM [ActvtTbl] WHERE " + sTmWndow + ") AS derivedtbl_1"
                            : (stDyTm.Hour <= 12 ? "(SELECT dDt ,dtStartTime,dtEndTime FROM (SELECT convert(varchar, [StartTime], 103 ) AS dDt , CASE WHEN ( convert(varchar, [StartTime], 108 ) > convert(varchar, [EndTime], 108 ) ) THEN '00:00:00' ELSE convert(varchar, [StartTime], 108 )  END AS dtStartTime, convert(varchar, [EndTime], 108 ) AS dtEndTime FROM " + (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTION ? "[ActionTbl]" : "[ClusterTbl]") +
                                " WHERE [iDevId] = " + plDvId[v] + " AND [iCpId]=" + plCpId[i] + " AND [StartTime]>'" + string.Format("{0:yyyy-MM-dd}", dDtWnd)
                                + " 00:00:00'  AND Duration>" + plDur[v] + ")AS derivedtbl_1 WHERE " + sTmWndow + ") AS derivedtbl_2"
                                : "(SELECT dDt ,dtStartTime,dtEndTime FROM (SELECT convert(varchar, [StartTime], 103 ) AS dDt , convert(varchar, [StartTime], 108 ) AS dtStartTime , CASE WHEN ( convert(varchar, [StartTime], 108 ) > convert(varchar, [EndTime], 108 ) ) THEN '23:59:59' ELSE convert(varchar, [EndTime], 108 ) END AS dtEndTime FROM " + (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTION ? "[ActionTbl]" : "[ClusterTbl]") +
                                " WHERE [iDevId] = " + plDvId[v] + " AND [iCpId]=" + plCpId[i] + " AND [StartTime]>'" + string.Format("{0:yyyy-MM-dd}", dDtWnd)
                                + " 00:00:00'  AND Duration>" + plDur[v] + ")AS derivedtbl_1 WHERE " + sTmWndow + ") AS derivedtbl_2"), sDyOfWkWise, "", "");

                            if (DbRder.Read())
                            {
                                // iCnt1 is the number of active days in the slot, capped at the
                                // days at home.
                                iCnt1 = DbRder.GetInt32(0);

                                iCnt1 = iCnt1 > iGrdVal ? iGrdVal : iCnt1;
                                // Worked case: 60 days at home, a 120-day window and 48 active
                                // days give 0.8 for activity, reliability 0.5 (kept by the 0.2–0.5
                                // step), consistency 0.4, inactivity 0.6 and total grade 0.6 (the
                                // larger of the two), stored as 80, 50, 40, 60 and 60.
                                fActvtGrd = (float)(iGrdVal > 0 ? Convert.ToSingle(iCnt1) / Convert.ToSingle(iGrdVal) : 0.0);
                                fgrpDys = (float)(iGrdVal > 0 ? Convert.ToSingle(iGrdVal) / Convert.ToSingle(iCnt) : 0.0);
                                fgrpDys = fgrpDys < 0.2 ? 0.0f : (fgrpDys <= 0.5 ? fgrpDys : 1.0f);

                                fConsistence = fActvtGrd * fgrpDys;
                                // Activity and inactivity grades always add up to 100, so the low
                                // pass can rank the same rows by iInactvtGrade.
                                RelCont = 1.0f - fConsistence;
                                ActvtCnt = fConsistence > RelCont ? fConsistence : RelCont;
                                fConsistence *= 100f;
                                ActvtCnt *= 100f;
                                fActvtGrd *= 100f;
                                fgrpDys *= 100f;
                                RelCont *= 100f;


                            }
                            if (DbRder != null)
                                DbRder.Close();
                            // Column order matters: iConsistence gets the activity ratio,
                            // iReliability the days-at-home weight, iActvtGrade the combined
                            // grade, iTotalGrade the larger of grade and inverse, and
                            // iInactvtGrade the inverse. The "000" format gives whole numbers
                            // padded to three digits. GrpId 0 puts each row in the high pool, and
                            // inserting the slots in hour order gives the consecutive ids that
                            // IdentifyActvt's neighbour arithmetic depends on.
                            cDbConnett.Insert("StdPtrnTbl", "[iCpId],[iDevId],[StdPtrnGrpTypeId],[sTime],[eTime],[iTotalDys],[iGrpTotalDys],[iCountAtHome],[iCount],[iConsistence],[iReliability],[iActvtGrade],[iTotalGrade],[iInactvtGrade],[GrpId],[AnalysisTypeId],[iVstrCnt]",
                               plCpId[i] + "," + plDvId[v] + "," + pliGrp[i] + ",'" + sWnd + "','" + sCondition_ + "'," + iCnt + "," + pltotalDys[i] + "," + iGrdVal + "," + iCnt1
                               + "," + (fActvtGrd.ToString("000")) + "," + (fgrpDys.ToString("000")) + "," + (fConsistence.ToString("000")) + "," + (ActvtCnt.ToString("000"))
                               + "," + (RelCont.ToString("000")) + ",0," + sAnalysisType.GetHashCode() + ",0", "ActvtStdPtrnTblId");
                            stDyTm = stDyTm.AddMinutes(HIST_INTRVL);
                            // When no row is read the slot keeps its defaults: grades 0,
                            // inactivity and total 100.
                            endDyTm = stDyTm.AddMinutes(HIST_INTRVL);

                        }
                        // Old segments of this pair and group are removed before the search
                        // rebuilds them.
                        cDbConnett.DeleteFromTbl("[ActvtSegmentTbl]", "[iActivityTypeId]=" + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId]=" + pliGrp[i] + " AND [iCpId]=" + plCpId[i] + " AND [iDevId]=" + plDvId[v]);
                        IdentifyActvt(ref cDbConnett, plCpId[i].ToString(), plDvId[v].ToString(), pliGrp[i], dDtWnd, plDur[v], true);
                        // After the high pass, every row still at 0 (not in any segment) moves to
                        // the low pool -1; rows already given a segment id or -1 keep their value.
                        cDbConnett.UpdateTbl("[StdPtrnTbl]", "[GrpId] = -1", "[iCpId]=" + plCpId[i] + " AND [iDevId]=" + plDvId[v] + " AND [GrpId] = 0");
                        IdentifyActvt(ref cDbConnett, plCpId[i].ToString(), plDvId[v].ToString(), pliGrp[i], dDtWnd, plDur[v], false);
                    }
                }
                if (cDbConnett != null)
                    cDbConnett.DbClose();
            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();
                if (DbRder != null)
                    DbRder.Close();
                if (cDbConnett != null)
                    cDbConnett.DbClose();
            }
        }


        /// <summary>
        /// Gives StdPtrnTbl rows of this analysis type a shared group number in StdPtrnGrpTbl: rows
        /// are read in sTime, cp, device order, and a new number starts whenever any of those three
        /// changes, so the weekday rows of one cp/device/hour share one number. Numbering continues
        /// from GetMaxId, the first row getting exactly its result. The reader runs on cDbConnett1
        /// and the inserts on cDbConnett.
        /// </summary>
        private void SaveGroups()
        {
            DateTime St;
            SqlDatabase cDbConnett, cDbConnett1;
            SqlDataReader DbRder;
            int id;
            int iPrvCpId = 0;
            int iPrvDevId = 0;
            string sPrvTime = "";
            St = Convert.ToDateTime("00:00:00");
            cDbConnett = null;
            cDbConnett1 = null;
            DbRder = null;
            id = 0;
            iPrvCpId = 0;
            iPrvDevId = 0;
            sPrvTime = "";
            try
            {
                cDbConnett = new SqlDatabase();
                cDbConnett1 = new SqlDatabase();
                id = cDbConnett1.GetMaxId("StdPtrnGrpId", "StdPtrnGrpTbl", "") - 1;
                DbRder = cDbConnett1.SelectData("StdPtrnTbl", "[iCpId],[iDevId],[sTime],[StdPtrnGrpTypeId],[ActvtStdPtrnTblId]",
                    "[AnalysisTypeId] = " + sAnalysisType.GetHashCode(), "[sTime],[iCpId],[iDevId]");
                if (DbRder != null)
                {
                    while (DbRder.Read())
                    {
                        // The starting values (0, 0, "") make the first real row open a new group,
                        // since ids are positive and sTime is never empty.
                        if (iPrvCpId != DbRder.GetInt32(0) || iPrvDevId != DbRder.GetInt32(1) || sPrvTime != DbRder.GetString(2))
                        {
                            iPrvCpId = DbRder.GetInt32(0);
                            iPrvDevId = DbRder.GetInt32(1);
                            sPrvTime = DbRder.GetString(2);
                            id++;
                        }
                        cDbConnett.Insert("StdPtrnGrpTbl", "[StdPtrnGrpId],[StdPtrnGrpTypeId],[ActvtStdPtrnTblId]", (id + "," + DbRder.GetValue(3) + "," + DbRder.GetValue(4)), "[StdPtrnGrpIndex]");
                    }
                    DbRder.Close();
                }
                if (cDbConnett != null)
                    cDbConnett.DbClose();
                if (cDbConnett1 != null)
                    cDbConnett1.DbClose();

            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();
                if (DbRder != null)
                    DbRder.Close();
                if (cDbConnett != null)
                    cDbConnett.DbClose();
                if (cDbConnett1 != null)
                    cDbConnett1.DbClose();
            }
        }


        /// <summary>
        /// For each report scenario, up to MAX_SCENARIOS and leaving out the last sOptHistRep
        /// entry, collects the at-home dates from UserPrsnceCls and builds a filter of those dates
        /// plus the scenario's time window before querying per-day counts from ActvtTbl for the
        /// cp/device. Exceptions only close the reader here and are not added to sErrMsg.
        /// </summary>
        private void ActivityVolumeReport(ref SqlDatabase cDbConnett, ref SqlDataReader DbRder, ref StaticWebReportCls pXls, string sCpId, string sDevId)
        {
            string sVal;
            sVal = "";
            UserPrsnceCls cUPrsnce;
            try
            {
                cUPrsnce = new UserPrsnceCls();
                for (int i = 0; i < pXls.sOptHistRep.Count() - 1 && i < MAX_SCENARIOS; i++)
                {
                    cUPrsnce.GetDaysAtHome(ref cDbConnett, ref DbRder, pXls.sOptHistRep[i].sStartTime, pXls.sOptHistRep[i].sEndTime, sCpId, COUNT_DAYS_AT_HOME);
                    if (DbRder != null)
                    {
                        sVal = "";
                        while (DbRder.Read())
                        {
                            if (sVal == "")
                            {
                                // The dates are ORed inside one opening parenthesis; with dates d1
                                // and d2 the text becomes " AND ( ( ...='d1') OR ( ...='d2'))"
                                // once the closing bracket below is added.
                                sVal = " AND ( ( convert(varchar,[DateTime], 103)='" + DbRder.GetValue(0) + "')";
                            }
                            else
                            {
                                sVal += " OR ( convert(varchar,[DateTime], 103)='" + DbRder.GetValue(0) + "')";
                            }
                        }
                        // The closing parenthesis is added only when a date clause was opened, so
                        // no days at home leaves just the time-window condition.
                        sVal += sVal == "" ? "" : ")";
                        sVal += (" AND ( convert(varchar,  [DateTime], 108) > '" + pXls.sOptHistRep[i].sStartTime + "' AND  convert(varchar,  [DateTime], 108) < '" + pXls.sOptHistRep[i].sEndTime + "' )");
                        DbRder.Close();
                    }
                    DbRder = cDbConnett.SelectData("[ActvtTbl]", "convert(varchar,[DateTime], 103),COUNT([ActvtId])", "( [CpId]=" + sCpId + " AND [ActvtDevId] =" + sDevId + " ) "
                     + sVal + " group by convert(varchar,[DateTime], 103) ", "convert(varchar,[DateTime], 103)");
                    if (DbRder != null)
                    { DbRder.Close(); }

                }
            }
            catch (Exception)
            {
                if (DbRder != null)
                    DbRder.Close();
            }
        }


        /// <summary>
        /// Builds one OR filter that keeps only slots lying fully inside a scenario window, then
        /// for each weekday group 1–7 updates the histogram columns with the cp's smallest
        /// days-at-home per slot across its devices, and sends the cp/device rows to
        /// HistogramReport. Interval modes pass true as the last argument; ACTVT mode passes false.
        /// </summary>
        private void DyWkHistReport(ref SqlDatabase cDbConnett, ref SqlDataReader DbRder, ref StaticWebReportCls pXls, string sCpId, string sDevId, string sReportPath)
        {
            string sVal;
            sVal = "";

            for (int i = 0; i < pXls.sOptHistRep.Count() - 1 && i < MAX_SCENARIOS; i++)
            {
                if (sVal == "")
                {
                    sVal = " AND ( ( [sTime]>='" + pXls.sOptHistRep[i].sStartTime + "' AND [eTime]<='" + pXls.sOptHistRep[i].sEndTime + "' )";
                }
                else
                {
                    sVal += " OR ( [sTime]>='" + pXls.sOptHistRep[i].sStartTime + "' AND [eTime]<='" + pXls.sOptHistRep[i].sEndTime + "' )";
                }
            }
            // Closes the outer parenthesis only if a scenario clause exists; with no scenarios the
            // weekday queries run unfiltered.
            sVal += sVal == "" ? "" : ")";
            for (int i = 1; i <= 7; i++)
            {
                DbRder = cDbConnett.SelectData("StdPtrnTbl", "[sTime],MIN([iCountAtHome])", "[AnalysisTypeId]=" + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId] = " + (byte)i + " AND [iCpId]="
                    + sCpId + sVal + " group by [sTime]", "[sTime]");
                if (DbRder != null)
                {
                    pXls.HistogamColUpdate(ref DbRder);
                    DbRder.Close();
                }
                DbRder = cDbConnett.SelectData("StdPtrnTbl", "[sTime],[eTime],[iTotalDys],[iCountAtHome],[iCount]", "[iCpId]  = " + sCpId +
                    " AND [iDevId] = " + sDevId + " AND [AnalysisTypeId]=" + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId] = " + (byte)i + sVal, "[sTime]");

                if (DbRder != null)
                {
                    pXls.HistogramReport(ref DbRder, sCpId, sDevId, i.ToString(), sReportPath, eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? false : true);
                    DbRder.Close();
                }
            }
        }



        /// <summary>
        /// In ACTVT mode, fills the last cActvtHistFinal element with this cp/device and one
        /// C_CpDevFinal per scenario, then appends an empty element for the next call. In every
        /// mode, it then writes all-week (group 8) segments that split the day into the scenario
        /// windows and the gaps of 5 minutes or more between them. The iActivityTypeId written is
        /// the hist mode's integer minus 1. sOptHistRep must hold at least two entries, because the
        /// tail segment indexes Count() - 2.
        /// </summary>
        private void SaveFinalGradeRslts(ref StaticWebReportCls pXls,
            ref SqlDatabase cDbConnett, string sCpId, string sDevId)
        {
            if (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT)
            {
                UtilCls cUtils = new UtilCls();
                cActvtHistFinal[cActvtHistFinal.Count() - 1].sCpId = sCpId;
                cActvtHistFinal[cActvtHistFinal.Count() - 1].sDvId = sDevId;
                cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal = new C_CpDevFinal[1];
                cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal[0] = new C_CpDevFinal();
                for (int iCp = 0; iCp < pXls.sOptHistRep.Count() - 1 && iCp < MAX_SCENARIOS; iCp++)
                {
                    // The inner array is grown after each scenario is written, so index iCp always
                    // exists and the array ends with one spare empty entry.
                    cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal[iCp].StartMarker = pXls.sOptHistRep[iCp].sStartTime;
                    cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal[iCp].sEnd = pXls.sOptHistRep[iCp].sEndTime;
                    cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal[iCp].fGrade = pXls.sOptHistRep[iCp].sAvgGrade;
                    cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal[iCp].sCount = pXls.sOptHistRep[iCp].sActvtCount;
                    cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal[iCp].ConfigName = pXls.sOptHistRep[iCp].sOptCnfig;
                    cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal = (C_CpDevFinal[])cUtils.ResizeArray(cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal,
                        cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal.Count() + 1);
                    cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal[cActvtHistFinal[cActvtHistFinal.Count() - 1].cActvtFinal.Count() - 1] = new C_CpDevFinal();
                }

                // The fresh outer element is the one the next cp/device call will fill, which is
                // why Start builds a new one-element array after each FinalReport.
                cActvtHistFinal = (C_ActvtHistFinal[])cUtils.ResizeArray(cActvtHistFinal, cActvtHistFinal.Count() + 1);
                cActvtHistFinal[cActvtHistFinal.Count() - 1] = new C_ActvtHistFinal();
            }

            string FromTime = "00:00:00";
            string ToTime = "00:00:00";
            // Walks the scenario times with ToTime as the end of the previous segment plus one
            // minute. For windows 06:00–08:00 and 12:00–13:00 this writes 00:00–06:00,
            // 06:01–08:00, 08:01–12:00, 12:01–13:00, then the tail from 13:00 to 23:59:59. Entries
            // with a null start are skipped.
            for (int i = 0; i < pXls.sOptHistRep.Count() - 1; i++)
            {
                if (pXls.sOptHistRep[i].sStartTime != null)
                {
                    DateTime dt1 = Convert.ToDateTime(pXls.sOptHistRep[i].sStartTime);
                    TimeSpan ts = dt1.Subtract(Convert.ToDateTime(ToTime));
                    FromTime = pXls.sOptHistRep[i].sStartTime;
                    // A gap shorter than 5 minutes is merged into the scenario, which then starts
                    // at its own start time instead of one minute after it.
                    if (ts.TotalMinutes >= 5)
                    {
                        cDbConnett.Insert("ActvtSegmentTbl", "[iCpId],[iDevId],[iActivityTypeId],[StdPtrnGrpTypeId],[StartTime],[EndTime]",
                            sCpId + "," + sDevId + "," + (eHistoMode.GetHashCode() - 1) + ",'8','" + ToTime + "','" + pXls.sOptHistRep[i].sStartTime + "'", "[iActvtSegmentId]");
                        dt1 = Convert.ToDateTime(FromTime);
                        dt1 = dt1.AddMinutes(1);
                        // DateTime.ToString produces the current culture's full date-and-time
                        // text, so values built this way include today's date while the scenario
                        // times stay plain time strings.
                        FromTime = dt1.ToString();
                    }
                    dt1 = Convert.ToDateTime(pXls.sOptHistRep[i].sEndTime);
                    dt1 = dt1.AddMinutes(1);
                    ToTime = dt1.ToString();
                    cDbConnett.Insert("ActvtSegmentTbl", "[iCpId],[iDevId],[iActivityTypeId],[StdPtrnGrpTypeId],[StartTime],[EndTime]",
                        sCpId + "," + sDevId + "," + (eHistoMode.GetHashCode() - 1) + ",'8','" + FromTime + "','" + pXls.sOptHistRep[i].sEndTime + "'", "[iActvtSegmentId]");
                }
            }
            DateTime dt = Convert.ToDateTime("23:59:59");
            // The tail segment runs from the end of the last scenario the loop used (index Count()
            // - 2) to the end of the day, and is written only if at least 5 minutes remain.
            TimeSpan tsn = dt.Subtract(Convert.ToDateTime(pXls.sOptHistRep[pXls.sOptHistRep.Count() - 2].sEndTime));
            if (tsn.TotalMinutes >= 5)
            {
                cDbConnett.Insert("ActvtSegmentTbl", "[iCpId],[iDevId],[iActivityTypeId],[StdPtrnGrpTypeId],[StartTime],[EndTime]",
                    sCpId + "," + sDevId + "," + (eHistoMode.GetHashCode() - 1) + ",'8','" + pXls.sOptHistRep[pXls.sOptHistRep.Count() - 2].sEndTime + "','23:59:59'", "[iActvtSegmentId]");
            }
        }




        /// <summary>
        /// Mode 0 runs only the all-week pass, the weekday mode only the per-weekday pass, and
        /// update-all both in that order. SaveGroups runs last because it reads the rows those
        /// passes just wrote.
        /// </summary>
        public void Update()
        {
            if (eAnalysisMode == 0
                || eAnalysisMode == E_ActvtAnalysisMode.E_ANALYSIS_MODE_UPATE_ALL)
            {
                ActvtHistogram("AllWeek");
            }
            if (eAnalysisMode == E_ActvtAnalysisMode.E_ANALYSIS_MODE_GRP_BY_DY_IN_WK
                || eAnalysisMode == E_ActvtAnalysisMode.E_ANALYSIS_MODE_UPATE_ALL)
            {
                ActvtHistogram("");
            }
            if ((eAnalysisMode != 0) && (eHistOutput == 0))
            {
                SaveGroups();
            }
        }



        /// <summary>
        /// Produces the reports from stored all-week rows when the output mode is histogram and
        /// does nothing otherwise. It walks each cp/device pair among the iCpId values fixed in the
        /// query, ordered by cp, writes the histogram and grade reports, and in ACTVT mode sends
        /// each cp's collected finals to FinalReport. Three connections are used so the pair reader
        /// on cDbConnett2 stays open while the others query and insert.
        /// </summary>
        public void Start()
        {
            SqlDataReader DbRder, DbRdr;
            SqlDatabase cDbConnett, cDbConnett2, cDbConnett1;
            DbRder = null;
            DbRdr = null;
            cDbConnett = null;
            cDbConnett1 = null;
            cDbConnett2 = null;
            string sReportPath;
            int iCpIdValPrv;
            StaticWebReportCls pXls;
            sReportPath = "";
            iCpIdValPrv = 0;
            pXls = null;
            try
            {
                if (eHistOutput == E_ActvtHistOutput.E_ACTVT_HIST_OUTPUT_HISTOGRAM)
                {
                    cDbConnett = new SqlDatabase();
                    cDbConnett1 = new SqlDatabase();
                    cDbConnett2 = new SqlDatabase();
                    pXls = new StaticWebReportCls();
                    cActvtHistFinal = new C_ActvtHistFinal[1];
                    cActvtHistFinal[0] = new C_ActvtHistFinal();
                    DbRder = cDbConnett2.SelectData("StdPtrnTbl", "[iCpId],[iDevId]", "[AnalysisTypeId]=" + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId] = " + 8
                        + " AND ( [iCpId] = 18 or [iCpId]  = 14 ) group by [iCpId]  ,[iDevId]", "[iCpId],[iDevId]");
                    if (DbRder != null)
                    {
                        // Each hist mode writes to its own fixed report folder.
                        sReportPath = eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? "C:\\temp\\HcDemoReport\\ActvtHistogram\\" : eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTION ? "C:\\temp\\HcDemoReport\\ActionHistogram\\" : "C:\\temp\\HcDemoReport\\ClusterHistogram\\";
                        while (DbRder.Read())
                        {
                            // Pairs arrive sorted by cp, so a cp change means the previous cp is
                            // complete; iCpIdValPrv > 0 keeps the first pair from flushing an
                            // empty buffer.
                            if (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT && iCpIdValPrv != DbRder.GetInt32(0) && iCpIdValPrv > 0)
                            {
                                pXls.FinalReport(cActvtHistFinal);
                                cActvtHistFinal = new C_ActvtHistFinal[1];
                                cActvtHistFinal[0] = new C_ActvtHistFinal();
                            }
                            // The column update takes, for each slot, the smallest days-at-home
                            // over all of the cp's devices.
                            DbRdr = cDbConnett1.SelectData("StdPtrnTbl", "[sTime],MIN([iCountAtHome])", "[AnalysisTypeId]=" + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId] = " + 8
                                + " AND [iCpId]=" + DbRder.GetInt32(0) + " group by [sTime]", "[sTime]");
                            if (DbRdr != null)
                            {
                                pXls.HistogamColUpdate(ref DbRdr);
                                DbRdr.Close();
                            }
                            // Rows whose device id is 2 only feed the column update; the
                            // per-device report and grading steps below are skipped for them.
                            if (DbRder.GetInt32(1) != 2)
                            {
                                DbRdr = cDbConnett1.SelectData("StdPtrnTbl", "[sTime],[eTime],[iTotalDys],[iCountAtHome],[iCount]", "[iCpId]  = " + DbRder.GetInt32(0) +
                                    " AND [iDevId] = " + DbRder.GetInt32(1) + " AND [AnalysisTypeId]=" + sAnalysisType.GetHashCode() + " AND [StdPtrnGrpTypeId] = " + 8, "[sTime]");
                                if (DbRdr != null)
                                    pXls.HistogramReport(ref DbRdr, DbRder.GetInt32(0).ToString(), DbRder.GetInt32(1).ToString(), "", sReportPath, eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT ? false : true);
                            }
                            if (DbRdr != null)
                                DbRdr.Close();
                            if (DbRder.GetInt32(1) != 2)
                            {
                                if (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT)
                                    ActivityVolumeReport(ref cDbConnett, ref DbRdr, ref pXls, DbRder.GetInt32(0).ToString(), DbRder.GetInt32(1).ToString());
                                // Runs after the report calls above, so it works with whatever
                                // scenario entries pXls holds for this pair at that point.
                                SaveFinalGradeRslts(ref pXls, ref cDbConnett1, DbRder.GetInt32(0).ToString(), DbRder.GetInt32(1).ToString());
                                DyWkHistReport(ref cDbConnett1, ref DbRdr, ref pXls, DbRder.GetInt32(0).ToString(), DbRder.GetInt32(1).ToString(), sReportPath);
                                pXls.HistGradePublish(DbRder.GetInt32(0).ToString(), DbRder.GetInt32(1).ToString(), "", sReportPath);
                            }
                            iCpIdValPrv = DbRder.GetInt32(0);
                        }
                        // The last cp never sees a cp change inside the loop, so its finals are
                        // flushed here.
                        if (eHistoMode == E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTVT)
                        {
                            pXls.FinalReport(cActvtHistFinal);
                        }
                        DbRder.Close();
                    }
                    if (pXls != null)
                        pXls.XlsClose();
                    if (cDbConnett != null)
                        cDbConnett.DbClose();
                    if (cDbConnett1 != null)
                        cDbConnett1.DbClose();
                    if (cDbConnett2 != null)
                        cDbConnett2.DbClose();
                }

            }
            catch (Exception glEx)
            {
                sErrMsg += glEx.ToString();
                if (pXls != null)
                    pXls.XlsClose();
                if (DbRdr != null)
                    DbRdr.Close();
                if (DbRder != null)
                    DbRder.Close();
                if (cDbConnett != null)
                    cDbConnett.DbClose();
                if (cDbConnett1 != null)
                    cDbConnett1.DbClose();
                if (cDbConnett2 != null)
                    cDbConnett2.DbClose();
            }


        }

    }
}
