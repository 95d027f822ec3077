/*
 * Groups a panel's time-ordered activity records into actions, and clusters recurring activity
 * spans into per-weekday groups, all through SQL on the tables named in the code. Update hands
 * each panel id to StartUpdate, which rebuilds that panel's actions from its last recorded action
 * onward into two in-memory tables; UpdateMe then bulk-inserts the first and sends the second to a
 * stored procedure. GetGroupId matches one activity span to the ActvtGroupTbl row whose running
 * start and end offsets it shifts least. It accepts the match only if the spans overlap enough and
 * have similar lengths, and otherwise inserts a new group. On a match, GrpOptimize folds
 * neighbouring groups into it and reweights the offsets, and database errors inside each method
 * are caught and either appended to the inherited sErrMsg or logged.
 */
namespace BL.Analysis.ProcessTypes
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.Linq;
    using Business.Analysis;
    using WeR.Infrastructure.Logging;
    using WeR.Infrastructure.Logging.Entites;

    /// <summary>
    /// The only state kept between calls is iFromId; every other value lives in locals, and each
    /// database method either opens its own SqlDatabase connections or works on ones passed in by
    /// the caller.
    /// </summary>
    public class ActionCls : SingleActvtCls
    {
        private readonly Logger logger = new Logger(typeof(ActionCls), (WeRLogicalUnit)154);

        //INTERSECTION_RATIO is a quantity measure for how "different" two actions can be and still be considered the same action.
        private const double INTERSECTION_RATIO = 0.05;
        /// <summary>
        /// Two spans count as about the same size only when the shorter length divided by the
        /// longer one exceeds this; for 60 and 150 minutes the ratio is 0.4, which passes.
        /// </summary>
        private const double ACTVT_SIZE_RATIO = 0.3;
        /// <summary>
        /// These two device ids are left out when StartUpdate looks up the latest earlier action
        /// end time for a panel.
        /// </summary>
        private const int RESTROOM_TYPE = 4;
        private const int BATHROOM_TYPE = 5;
        /// <summary>
        /// Set by StartUpdate to the smallest ActvtId of the panel's reopened action; when that
        /// lookup gives 0, re-reading starts from the action's start time instead of from an id.
        /// </summary>
        private int iFromIdValue = 0;
        public int iFromId
        {
            get { return iFromIdValue; }
            set { iFromIdValue = value; }
        }

        /// <summary>
        /// Returns the numeric id in its invariant text form for use in a query
        /// </summary>
        /// <param name="sId">Id as text</param>
        /// <returns></returns>
        private static string ToIdText(string sId)
        {
            // Parsing and re-rendering with the invariant culture lets through only an optional
            // sign, digits and surrounding whitespace, so " +007" becomes "7". Anything else
            // throws FormatException or OverflowException into the caller's catch.
            return long.Parse(sId, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gets the work day id of the requested day
        /// </summary>
        /// <param name="cDbConnett">DB connection</param>
        /// <param name="sDyInWk">Day</param>
        /// <returns></returns>
        private int GetWkDyId(ref SqlDatabase cDbConnett, string sDyInWk)
        {
            // sDyInWk is matched by name against StdPtrnGrpTypeName; GetGroupId passes a DayOfWeek
            // name such as "Monday". A failed lookup is recorded in sErrMsg and yields 0, and
            // GetGroupId then queries and stores groups under WkDyId 0.
            int iWkDyId;
            try
            {
                iWkDyId = cDbConnett.GetId("[StdPtrnGrpTypeTbl]", "[StdPtrnGrpTypeId]", "[StdPtrnGrpTypeName]='" + sDyInWk + "'");
            }
            catch (Exception e)
            {
                sErrMsg += e.ToString();
                iWkDyId = 0;
            }
            return iWkDyId;
        }

        /// <summary>
        /// Finds all activities in the group that can "touch" the
        /// requested activity and wrap them as one group.
        /// </summary>
        /// <param name="BstDtSt">Wrapping activity's start time</param>
        /// <param name="BstDtEnd">Wrapping activity's end time</param>
        /// <param name="StTime">Requested activity's start time</param>
        /// <param name="EndTime">Requested activity's end time</param>
        /// <param name="BsStDt">Requested activity's start time</param>
        /// <param name="BsEndDt">Requested activity's end time</param>
        /// <param name="sActvtType">Activity type</param>
        /// <param name="sCpId">Panel id</param>
        /// <param name="sDevId">Device id</param>
        /// <param name="sGrpId">Group id</param>
        /// <param name="iWkDy">Day id</param>
        /// <param name="iNum">Number of activities</param>
        private void GrpOptimize(ref float BstDtSt, ref float BstDtEnd, DateTime StTime, DateTime EndTime, DateTime BsStDt, DateTime BsEndDt,
            string sActvtType, string sCpId, string sDevId, string sGrpId, int iWkDy, ref int iNum)
        {
            // Both connections are opened and closed here: cCon streams the candidate groups while
            // cCon2 issues the updates and deletes, so writes do not share the connection that the
            // open reader holds.
            SqlDataReader cDataReader = null;
            SqlDatabase cCon = null, cCon2 = null;
            string sHrMnStart = "", sHrMnEnd = "", sHrMnEndOld = "", sHrMnStOld = "";
            bool IntrsctFlg = false;

            try
            {
                // Normalising first means every id spliced into the SQL below is plain digits, and
                // the later sActvtType == "1" test also matches an input such as "01".
                sActvtType = ToIdText(sActvtType);
                sCpId = ToIdText(sCpId);
                sDevId = ToIdText(sDevId);
                sGrpId = ToIdText(sGrpId);

                cCon2 = new SqlDatabase();
                cCon = new SqlDatabase();

                // Candidates are the other groups for the same weekday, panel, device and type
                // whose GrpStartTime..GrpEndTime window strictly contains the time of day of
                // StTime or of EndTime. Style 108 renders the stored times as HH:mm:ss text, so
                // dates are ignored. A group lying wholly inside StTime..EndTime has neither
                // endpoint inside its window and is not found. In GetGroupId's call, StTime and
                // EndTime are the matched group's own window.
                cDataReader = cCon.SelectData("[ActvtGroupTbl]", "[ActvtGroupId],[ActvtNum],[GrpStartTime],[GrpEndTime],[AvgSpnStartTime],[AvgSpnEndTime]",
                    "( ('" + String.Format("{0:HH:mm:ss}", StTime)
                    + "' >  convert(varchar,  [GrpStartTime], 108)  AND '" + String.Format("{0:HH:mm:ss}", StTime)
                    + "' <  convert(varchar,  [GrpEndTime] , 108) ) OR ('" + String.Format("{0:HH:mm:ss}", EndTime)
                    + "' >  convert(varchar,  [GrpStartTime], 108)  AND '" + String.Format("{0:HH:mm:ss}", EndTime)
                    + "' <  convert(varchar,  [GrpEndTime] , 108) ) ) AND ( [WkDyId] = " + iWkDy.ToString()
                    + ") AND ( [iCpId]= " + sCpId + ") AND ( [iDvId]= " + sDevId + ") AND ( [ActvtType]= " + sActvtType
                    + ") AND ( [ActvtGroupId] != " + sGrpId + ") ", "");

                if (cDataReader != null)
                {
                    while (cDataReader.Read())
                    {
                        // Each time is reformatted to HH:mm:ss and parsed back with
                        // Convert.ToDateTime, which puts all of them on the same date, so the
                        // differences below compare times of day only.
                        sHrMnStart = String.Format("{0:HH:mm:ss}", StTime);
                        sHrMnEnd = String.Format("{0:HH:mm:ss}", EndTime);
                        sHrMnStOld = String.Format("{0:HH:mm:ss}", cDataReader.GetDateTime(2));
                        sHrMnEndOld = String.Format("{0:HH:mm:ss}", cDataReader.GetDateTime(3));

                        // DiffDtA is new start minus old start and DiffDtB is old end minus new
                        // end. Both negative means the new span encloses the old one, and both
                        // positive means the old one encloses the new; either case counts as a
                        // match outright.
                        TimeSpan DiffDtA = Convert.ToDateTime(sHrMnStart).Subtract(Convert.ToDateTime(sHrMnStOld));
                        TimeSpan DiffDtB = Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnEnd));
                        IntrsctFlg = false;

                        //complete overlap
                        if ((DiffDtA.TotalMinutes < 0 && DiffDtB.TotalMinutes < 0) || (DiffDtA.TotalMinutes > 0 && DiffDtB.TotalMinutes > 0)) //standalone
                        {
                            IntrsctFlg = true;
                        }
                        //intersection
                        else
                        {
                            //find intersection length
                            TimeSpan DiffDtC = Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnStOld)); //activity length
                            // For a partial overlap, the shared part is old end minus new start
                            // when the new span starts later, otherwise new end minus old start.
                            // Its absolute length over the old span's length must exceed
                            // INTERSECTION_RATIO. Example: old 08:00-09:00 and new 08:50-09:30
                            // give A = 50 and an overlap of 10 minutes, and 10 / 60 = 0.17 is a
                            // match. A difference of exactly zero fails both sign tests and lands
                            // here.
                            TimeSpan DiffDtT = DiffDtA.TotalMinutes > 0 ?
                                Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnStart)) :
                                Convert.ToDateTime(sHrMnEnd).Subtract(Convert.ToDateTime(sHrMnStOld));
                            IntrsctFlg = ((DiffDtT.TotalMinutes > 0 ? DiffDtT.TotalMinutes : DiffDtT.TotalMinutes * -1) / DiffDtC.TotalMinutes) > INTERSECTION_RATIO;
                        }

                        //Are the activities "about" the same size?
                        if (IntrsctFlg)
                        {
                            // The size test uses the full DateTime values rather than times of
                            // day; the shorter length over the longer must exceed
                            // ACTVT_SIZE_RATIO.
                            DiffDtA = EndTime.Subtract(StTime); //Main activity length
                            TimeSpan DiffDtC = cDataReader.GetDateTime(3).Subtract(cDataReader.GetDateTime(2)); // activity length
                            IntrsctFlg = (DiffDtC.TotalMinutes > DiffDtA.TotalMinutes ?
                                DiffDtA.TotalMinutes / DiffDtC.TotalMinutes :
                                DiffDtC.TotalMinutes / DiffDtA.TotalMinutes) > ACTVT_SIZE_RATIO;
                        }

                        // if new composite activity
                        if (IntrsctFlg)
                        {
                            // A merge moves every member row of the found group to sGrpId, in
                            // ActvtTbl when the type is "1" and in ClusterTbl otherwise, and then
                            // deletes the found group's row.
                            cCon2.UpdateTbl(sActvtType == "1" ? "[ActvtTbl]" : "[ClusterTbl]", (sActvtType == "1" ? "[ActvtGroupId]" : "[ClusterGroupId]") + " = " + sGrpId
                                , (sActvtType == "1" ? "[ActvtGroupId]" : "[ClusterGroupId]") + " = " + cDataReader.GetValue(0));
                            cCon2.DeleteFromTbl("[ActvtGroupTbl]", "[ActvtGroupId] = " + cDataReader.GetValue(0));

                            // DiffDt1 is the base start BsStDt minus the found group's window
                            // start, and DiffDt2 is that window's end minus the base end BsEndDt,
                            // both as times of day.
                            sHrMnStart = String.Format("{0:HH:mm:ss}", BsStDt);
                            sHrMnEnd = String.Format("{0:HH:mm:ss}", BsEndDt);
                            TimeSpan DiffDt1 = Convert.ToDateTime(sHrMnStart).Subtract(Convert.ToDateTime(sHrMnStOld));
                            TimeSpan DiffDt2 = Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnEnd));
                            // BstDtSt and BstDtEnd become count-weighted means of the running
                            // offset and the found group's offset, and iNum grows by the found
                            // group's ActvtNum. Example: BstDtSt 2 with iNum 3, plus a group of 2
                            // at offset -5, gives (-10 + 6) / 5 = -0.8 and iNum 5.
                            BstDtSt = ((float)DiffDt1.TotalMinutes * cDataReader.GetInt32(1) + BstDtSt * iNum) / (cDataReader.GetInt32(1) + iNum);
                            BstDtEnd = ((float)DiffDt2.TotalMinutes * cDataReader.GetInt32(1) + BstDtEnd * iNum) / (cDataReader.GetInt32(1) + iNum);
                            iNum += cDataReader.GetInt32(1);
                        }
                    }
                    cDataReader.Close();
                }

                if (cCon2 != null)
                    cCon2.DbClose();

                if (cCon != null)
                    cCon.DbClose();
            }
            catch (Exception e)
            {
                // The failure is appended to sErrMsg and not rethrown; the reader and both
                // connections are still closed, and merges already written stay in the database.
                sErrMsg += e.ToString();

                if (cDataReader != null)
                    cDataReader.Close();

                if (cCon2 != null)
                    cCon2.DbClose();

                if (cCon != null)
                    cCon.DbClose();
            }
        }

        /// <summary>
        /// Choose the best average start time and average end time amongst the 
        /// relevant actions.
        /// </summary>
        /// <param name="cDbConnett">DB connection</param>
        /// <param name="cDbConnett2">DB connection</param>
        /// <param name="StTime">Requested activity's start time</param>
        /// <param name="EndTime">Requested activity's end time</param>
        /// <param name="sActvtType">Activity type</param>
        /// <param name="sCpId">Panel id</param>
        /// <param name="sDevId">Device id</param>
        /// <returns>New group id</returns>
        public int GetGroupId(ref SqlDatabase cDbConnett, ref SqlDatabase cDbConnett2, DateTime StTime, DateTime EndTime, string sActvtType, string sCpId, string sDevId)
        {
            // The caller owns both connections and neither is closed here: cDbConnett reads
            // candidates and inserts new groups, and cDbConnett2 looks up the weekday and updates
            // a matched group.
            SqlDataReader cDataReader = null;
            int iActvtNum = 0, iGrpId = 0, iWkDyId = 0;
            string sHrMnStart = "", sHrMnEnd = "", sHrMnStOld = "", sHrMnEndOld = "";
            // StartTime and EndTime2 hold the best candidate's new mean start and end offsets in
            // minutes. FirstTime becomes true once any candidate row has been read.
            float StartTime = 0, EndTime2 = 0, DurSt = 0, DurStG = 0;
            bool FirstTime = false, IntrsctFlg = false;
            DateTime InStrt = Convert.ToDateTime("01/01/01"), InNd = Convert.ToDateTime("01/01/01");
            DateTime InStrt_AVERAGE = Convert.ToDateTime("01/01/01"), InNd_AVERAGE = Convert.ToDateTime("01/01/01");

            TimeSpan DiffDtD = InStrt.Subtract(InStrt);
            TimeSpan DiffDtE = InStrt.Subtract(InStrt);

            try
            {
                sActvtType = ToIdText(sActvtType);
                sCpId = ToIdText(sCpId);
                sDevId = ToIdText(sDevId);

                // The weekday comes from StTime alone, so a span that crosses midnight is filed
                // under its starting day.
                iWkDyId = GetWkDyId(ref cDbConnett2, StTime.DayOfWeek.ToString());
                // This uses the same time-of-day window test as GrpOptimize, but over every group
                // of the panel, device, type and weekday. Each row supplies the group's base span
                // (columns 2-3), its running mean offsets (4-5) and its current window (6-7).
                cDataReader = cDbConnett.SelectData("[ActvtGroupTbl]",
                    "[ActvtGroupId],[ActvtNum],[BsStartTime],[BsEndTime],[AvgSpnStartTime],[AvgSpnEndTime],[GrpStartTime],[GrpEndTime]",
                    "( ('" + String.Format("{0:HH:mm:ss}", StTime) + "' >  convert(varchar,  [GrpStartTime], 108)  " +
                    " AND '" + String.Format("{0:HH:mm:ss}", StTime) + "' <  convert(varchar,  [GrpEndTime] , 108) ) " +
                    " OR ('" + String.Format("{0:HH:mm:ss}", EndTime) + "' >  convert(varchar,  [GrpStartTime], 108)  " +
                    " AND '" + String.Format("{0:HH:mm:ss}", EndTime) + "' <  convert(varchar,  [GrpEndTime] , 108) ) ) AND ( [WkDyId] = " + iWkDyId.ToString() +
                    ") AND ( [iCpId]  = " + sCpId + ") AND ( [iDvId]  = " + sDevId + ") AND ( [ActvtType]= " + sActvtType + ")", "");

                if (cDataReader != null)
                {
                    while (cDataReader.Read())
                    {
                        sHrMnStart = String.Format("{0:HH:mm:ss}", StTime);
                        sHrMnEnd = String.Format("{0:HH:mm:ss}", EndTime);
                        sHrMnStOld = String.Format("{0:HH:mm:ss}", cDataReader.GetDateTime(2));
                        sHrMnEndOld = String.Format("{0:HH:mm:ss}", cDataReader.GetDateTime(3));

                        // DiffDtD is how many minutes the activity starts after the group's base
                        // start; DiffDtE is how many minutes the base end lies after the
                        // activity's end.
                        DiffDtD = Convert.ToDateTime(sHrMnStart).Subtract(Convert.ToDateTime(sHrMnStOld));
                        DiffDtE = Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnEnd));

                        // DurStG and DurSt are what the group's mean offsets would become with
                        // this activity added as one more member: (mean × count + offset) / (count
                        // + 1). Example: ActvtNum 3, AvgSpnStartTime 2 and a start 10 minutes
                        // after BsStartTime give (6 + 10) / 4 = 4. GetFloat does no conversion, so
                        // these two columns must hold single-precision values.
                        DurStG = (cDataReader.GetFloat(4) * cDataReader.GetInt32(1) + (float)DiffDtD.TotalMinutes) / (cDataReader.GetInt32(1) + 1);
                        DurSt = (cDataReader.GetFloat(5) * cDataReader.GetInt32(1) + (float)DiffDtE.TotalMinutes) / (cDataReader.GetInt32(1) + 1);

                        float fAbsStartDev = DurStG < 0 ? DurStG * -1 : DurStG;
                        float fAbsEndDev = DurSt < 0 ? DurSt * -1 : DurSt;
                        float fAbsBestStartDev = StartTime < 0 ? StartTime * -1 : StartTime;
                        float fAbsBestEndDev = EndTime2 < 0 ? EndTime2 * -1 : EndTime2;

                        // The first row is always taken. After that, a row replaces the best only
                        // when the average of its absolute start and end offsets is strictly
                        // smaller, so a tie keeps the earlier row.
                        if (!FirstTime || ((fAbsStartDev + fAbsEndDev) / 2) < ((fAbsBestStartDev + fAbsBestEndDev) / 2))
                        {
                            InStrt = cDataReader.GetDateTime(2);
                            InNd = cDataReader.GetDateTime(3);
                            InStrt_AVERAGE = cDataReader.GetDateTime(6); 
                            InNd_AVERAGE = cDataReader.GetDateTime(7);
                            iGrpId = cDataReader.GetInt32(0);
                            iActvtNum = cDataReader.GetInt32(1);
                            StartTime = DurStG;
                            EndTime2 = DurSt;
                        }
                        FirstTime = true;
                    }
                    cDataReader.Close();
                }

                // The overlap and size tests are applied only to the chosen group, against its
                // base span rather than its window. sHrMnStart and sHrMnEnd still hold the
                // activity's times from the loop, which must have run for FirstTime to be true.
                IntrsctFlg = false;
                if (FirstTime)
                {
                    sHrMnStOld = String.Format("{0:HH:mm:ss}", InStrt);
                    sHrMnEndOld = String.Format("{0:HH:mm:ss}", InNd);
                    DiffDtD = Convert.ToDateTime(sHrMnStart).Subtract(Convert.ToDateTime(sHrMnStOld));
                    DiffDtE = Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnEnd));
                    //complete overlap
                    if ((DiffDtD.TotalMinutes < 0 && DiffDtE.TotalMinutes < 0) || (DiffDtD.TotalMinutes > 0 && DiffDtE.TotalMinutes > 0))
                    {
                        IntrsctFlg = true;
                    }
                    //intersection
                    else
                    {
                        TimeSpan DiffDtC = Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnStOld));
                        TimeSpan DiffDtT = DiffDtD.TotalMinutes > 0
                            ? Convert.ToDateTime(sHrMnEndOld).Subtract(Convert.ToDateTime(sHrMnStart))
                            : Convert.ToDateTime(sHrMnEnd).Subtract(Convert.ToDateTime(sHrMnStOld));
                        IntrsctFlg = ((DiffDtT.TotalMinutes > 0 ? DiffDtT.TotalMinutes : DiffDtT.TotalMinutes * -1) / DiffDtC.TotalMinutes) > INTERSECTION_RATIO;
                    }

                    if (IntrsctFlg)
                    {
                        TimeSpan DiffDtA = EndTime.Subtract(StTime);
                        TimeSpan DiffDtC = InNd.Subtract(InStrt);
                        IntrsctFlg = ((DiffDtC.TotalMinutes > DiffDtA.TotalMinutes ?
                            DiffDtA.TotalMinutes / DiffDtC.TotalMinutes :
                            DiffDtC.TotalMinutes / DiffDtA.TotalMinutes) > ACTVT_SIZE_RATIO);
                    }
                }

                if (IntrsctFlg)
                {
                    // The count is raised first, so GrpOptimize weights the running offsets with
                    // this activity already counted. GrpOptimize then merges any other group whose
                    // window reaches into this group's window, and it may change StartTime,
                    // EndTime2 and iActvtNum.
                    iActvtNum++;
                    GrpOptimize(ref StartTime, ref EndTime2, InStrt_AVERAGE, InNd_AVERAGE, InStrt, InNd, sActvtType, sCpId, sDevId, iGrpId.ToString(), iWkDyId, ref iActvtNum);

                    // The stored window is the base span shifted by the mean offsets: a base start
                    // of 08:00 with StartTime 4 gives GrpStartTime 08:04.
                    InStrt = InStrt.AddMinutes(StartTime);
                    InNd = InNd.AddMinutes(EndTime2);

                    // The mean offsets are written with the invariant culture, so a decimal point
                    // rather than a comma reaches the SQL.
                    cDbConnett2.UpdateTbl("[ActvtGroupTbl]", "[ActvtNum] = " + iActvtNum.ToString() + ",[GrpStartTime]= '" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", InStrt)
                        + "',[GrpEndTime] = '" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", InNd)
                        + "',[AvgSpnStartTime] = " + StartTime.ToString(CultureInfo.InvariantCulture) + ",[AvgSpnEndTime] = " + EndTime2.ToString(CultureInfo.InvariantCulture) + ",[WkDyId] = " + iWkDyId.ToString(), "[ActvtGroupId] = " + iGrpId.ToString());
                }
                else
                {
                    //Insert a new group to the group data base
                    iGrpId = cDbConnett.Insert("[ActvtGroupTbl]", "[ActvtType],[iCpId],[iDvId],[ActvtNum],[BsStartTime],[BsEndTime],[AvgSpnStartTime],[AvgSpnEndTime],[GrpStartTime],[GrpEndTime],[WkDyId]",
                        sActvtType + "," + sCpId + "," + sDevId + ",1,'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", StTime)
                        + "','" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", EndTime) + "',0,0,'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", StTime)
                        + "','" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", EndTime) + "'," + iWkDyId.ToString(), "[ActvtGroupId]");
                }
            }
            catch (Exception e)
            {
                // The failure is recorded in sErrMsg. The id returned is then 0 if no candidate
                // had been read, otherwise whatever iGrpId held when the failure happened.
                sErrMsg += e.ToString();

                if (cDataReader != null)
                    cDataReader.Close();
            }
            return iGrpId;
        }

        /// <summary>
        /// Rebuilds actions for one panel. Consecutive activities, in time order, that share a room
        /// number become one action. Each finished action is added to table, and each of its
        /// activities to updateTable as (activity id, iDevRoomID, action id); UpdateMe writes both
        /// tables out. While the running id is 1, an action is inserted into ActionTbl directly
        /// instead of being added to table.
        /// </summary>
        private void StartUpdate(int iIdFrom, int iIdToId, string sCpId, ref DataTable table, ref DataTable updateTable)
        {
            SqlDataReader cDataReader = null;
            SqlDatabase cDbConnett = null, cDbGRead = null;
            int iDevRoomID = 0, iDevID = 0, iActionId = 0, iNumOfActivity = 0;
            int iCpIdOld = 0, iDevRoomNum = 0, iDevRoomNumold = 0;
            int iPatternNm = 0;
            double iDurSum = 0;
            DateTime dtDvStart = Convert.ToDateTime("01/01/01"), dtActStart = Convert.ToDateTime("01/01/01");

            // dtLastExitTime defaults to the current time and is overwritten when the end-time
            // lookup or entry into a grouped room supplies a value.
            DateTime dtLastExitTime = System.DateTime.Now;

            // These tmp values build a second, coarser span across consecutive activities whose
            // room has a nonzero iAssociatedDevGroup.
            int iDevRoomNmtmp = 0, iNumOfActivitytmp = 0;
            double activityDurTmp = 0;
            try
            {
                sCpId = ToIdText(sCpId);

                cDbConnett = new SqlDatabase();
                cDbGRead = new SqlDatabase();
                // The panel's last action is reopened. Its id is taken as the GetMaxId result
                // minus one, and its activities are re-read either from the lowest member ActvtId
                // or, when that lookup gives 0, from its StartTime. Its iCpId is then set to -1,
                // which takes it off the panel.
                iActionId = cDbGRead.GetMaxId("[iActionId]", "ActionTbl ", "[iCpId]=" + sCpId) - 1;
                logger.Info(string.Format("get max action for panel {0} : {1}", sCpId, iActionId));
                string extraCondition = "";
                if (iActionId > 0)
                {   //exists - -> update 
                    iFromId = cDbGRead.GetMinId("[ActvtId]", "[ActvtTbl] ", "[ActionId]=" + iActionId);
                    if (iFromId == 0)
                    {
                        cDbGRead.GetDateTime(ref dtDvStart, "[ActionTbl]", "[StartTime]", "[iActionId]=" + iActionId, ""); // get start time of the action
                        extraCondition = " AND [DateTime]>='" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtDvStart) + "'";
                    }
                    else
                        extraCondition = " AND [ActvtId]>=" + iFromId;
                    cDbGRead.UpdateTbl("[ActionTbl]", "[iCpId]= -1", "[iActionId]=" + iActionId); // mark revoced
                }
                // From here on, iActionId is the table-wide GetMaxId value. It is advanced by one
                // for every action emitted, and it is the ActionId written to updateTable.
                iActionId = cDbGRead.GetMaxId("[iActionId]", "ActionTbl", "");

                // get actions
                cDataReader = cDbGRead.SelectData("ActvtTbl INNER JOIN InstallationTbl ON ActvtTbl.CpId = InstallationTbl.iCpId AND ActvtTbl.iDevRoomId = InstallationTbl.iDevRoomId",
                    "[ActvtId],[CpId],[DateTime],[ActvtDevId],[Duration],ActvtTbl.iDevRoomId,[iAssociatedDevGroup]", "[CpId] =" + sCpId + extraCondition + " AND [ActvtId]<=" + iIdToId
                    + " UNION "
                    + "SELECT [ActvtId],[CpId],[DateTime],[ActvtDevId],[Duration],ActvtTbl.iDevRoomId,NULL FROM ActvtTbl WHERE ([CpId] =" + sCpId + extraCondition
                    + " AND [ActvtId]<=" + iIdToId + " AND [ActvtDevId]=99)"
                    , "[DateTime] ASC"); //get actions sorted by time
                string sActvtIds = "";
                if (cDataReader != null)
                {
                    while (cDataReader.Read())
                    {
                        int iCpIdCol = 1, iDateTimeCol = 2, iActvtDevIdCol = 3, iDurationCol = 4, iDevRoomIdCol = 5, iAssocDevGrpCol = 6;
                        // iCpIdOld starts at 0 and the query covers one panel, so for any nonzero
                        // panel id this runs only on the first row. It seeds the running action
                        // and, if that row's room has a group, reads the latest EndTime of the
                        // panel's actions whose iDevId is neither RESTROOM_TYPE nor BATHROOM_TYPE.
                        if (iCpIdOld != cDataReader.GetInt32(iCpIdCol))
                        {
                            dtActStart = cDataReader.GetDateTime(iDateTimeCol);
                            iNumOfActivity = 1;
                            iDurSum = cDataReader.IsDBNull(iDurationCol) ? 0 : cDataReader.GetDouble(iDurationCol);
                            activityDurTmp = iDurSum;
                            iPatternNm = cDataReader.IsDBNull(iAssocDevGrpCol) ? 0 : cDataReader.GetInt32(iAssocDevGrpCol);

                            if (iPatternNm != 0)
                            {
                                cDbConnett.GetDateTime(ref dtLastExitTime, "[ActionTbl]", "TOP 1 [EndTime]", "[iCpId]=" + sCpId + " AND [iDevId]!="
                                    + RESTROOM_TYPE + " AND [iDevId]!=" + BATHROOM_TYPE, "[EndTime] DESC"); // get before room last end time                            
                            }
                        }

                        // A row without a room uses its device id as the room number.
                        iDevRoomNum = cDataReader.IsDBNull(iDevRoomIdCol) ? cDataReader.GetInt32(iActvtDevIdCol) : cDataReader.GetInt32(iDevRoomIdCol);

                        iDevRoomNmtmp = cDataReader.IsDBNull(iAssocDevGrpCol) ? 0 : cDataReader.GetInt32(iAssocDevGrpCol);

                        // A new room number closes the running action, except on the first room
                        // (iDevRoomNumold 0), where nothing is emitted.
                        if (iDevRoomNum != iDevRoomNumold)
                        {
                            if (iDevRoomNumold > 0)
                            {
                                // The closed action ends at the current row's time, which is when
                                // the next room starts. Its start is that same row time when the
                                // previous device id was 0, otherwise dtActStart.
                                if (iActionId == 1)
                                {
                                    iActionId = cDbConnett.Insert("ActionTbl", "[iCpId],[iDevId],[StartTime],[EndTime],[Duration],[iNumOfActvt],[iDevRoomId]",
                                        iCpIdOld + "," + iDevID + ",'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", iDevID == 0 ? cDataReader.GetDateTime(iDateTimeCol) : dtActStart) +
                                        "','" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", cDataReader.GetDateTime(iDateTimeCol)) + "'," + iDurSum + ","
                                        + iNumOfActivity + "," + iDevRoomNumold, "[iActionId]");
                                    // sActvtIds has the form "[ActvtId]=1 OR [ActvtId]=2".
                                    // Removing the column name, OR and spaces leaves "=1=2", which
                                    // splits on '=' into "1" and "2" once the empty entries are
                                    // dropped.
                                    foreach (string sActvtIds_Tmp in sActvtIds.Replace("[ActvtId]", "").Replace("OR", "").Replace(" ", "").Split('=').Where(o => !string.IsNullOrEmpty(o)))
                                    {
                                        updateTable.Rows.Add(new object[] { sActvtIds_Tmp, iDevRoomID, iActionId });
                                    }
                                    // After a direct insert, the following actions are numbered on
                                    // from the id the database returned.
                                    iActionId++;
                                }
                                else
                                {
                                    table.Rows.Add(new object[] { iCpIdOld, iDevID, String.Format("{0:yyyy-MM-dd HH:mm:ss}", iDevID == 0 ? cDataReader.GetDateTime(iDateTimeCol) : dtActStart), String.Format("{0:yyyy-MM-dd HH:mm:ss}", cDataReader.GetDateTime(iDateTimeCol)), iDurSum, iNumOfActivity, iDevRoomNumold });

                                    // Entering a room with no group straight after one with a
                                    // group also emits the group span. Its device and room are the
                                    // group number; it starts at dtLastExitTime (or at the row
                                    // time when the previous device id was 0), ends at the current
                                    // row's time, and carries the tmp duration and count.
                                    if (iPatternNm != iDevRoomNmtmp && iDevRoomNmtmp == 0)
                                    {
                                        table.Rows.Add(new object[] { iCpIdOld, iPatternNm, String.Format("{0:yyyy-MM-dd HH:mm:ss}", iDevID == 0 ? cDataReader.GetDateTime(iDateTimeCol) : dtLastExitTime), 
                                            String.Format("{0:yyyy-MM-dd HH:mm:ss}", cDataReader.GetDateTime(iDateTimeCol)), activityDurTmp, iNumOfActivitytmp, iPatternNm });
                                    }

                                    foreach (string sActvtIds_Tmp in sActvtIds.Replace("[ActvtId]", "").Replace("OR", "").Replace(" ", "").Split('=').Where(o => !string.IsNullOrEmpty(o)))
                                    {
                                        updateTable.Rows.Add(new object[] { sActvtIds_Tmp, iDevRoomID, iActionId });
                                    }
                                    iActionId++;
                                }
                            }

                            // Entering a grouped room from an ungrouped one restarts the group
                            // span at this row, while moving on from another grouped room keeps
                            // adding to it.
                            if (iDevRoomNmtmp != 0 && iPatternNm == 0)
                            {
                                dtLastExitTime = cDataReader.GetDateTime(iDateTimeCol);
                                activityDurTmp = cDataReader.IsDBNull(iDurationCol) ? 0 : cDataReader.GetDouble(iDurationCol);
                                iNumOfActivitytmp = 1;
                            }
                            else if (iDevRoomNmtmp != 0 && iPatternNm != 0)
                            {
                                activityDurTmp += cDataReader.IsDBNull(iDurationCol) ? 0 : cDataReader.GetDouble(iDurationCol);
                                ++iNumOfActivitytmp;
                            }
                            dtActStart = cDataReader.GetDateTime(iDateTimeCol);
                            iNumOfActivity = 1;
                            iDurSum = cDataReader.IsDBNull(iDurationCol) ? 0 : cDataReader.GetDouble(iDurationCol);
                            sActvtIds = "[ActvtId]=" + cDataReader.GetInt32(0);
                        }
                        else
                        {
                            // In the same room, the activity joins the running action, and it also
                            // joins the group span when its room has a group.
                            sActvtIds += " OR [ActvtId]=" + cDataReader.GetInt32(0);
                            iDurSum += cDataReader.IsDBNull(iDurationCol) ? 0 : cDataReader.GetDouble(iDurationCol);
                            ++iNumOfActivity;

                            if (iDevRoomNmtmp != 0)
                            {
                                activityDurTmp += cDataReader.IsDBNull(iDurationCol) ? 0 : cDataReader.GetDouble(iDurationCol);
                                ++iNumOfActivitytmp;
                            }
                        }
                        // These are the previous-row values that the next iteration compares
                        // against.
                        iCpIdOld = cDataReader.GetInt32(iCpIdCol);
                        iDevRoomNumold = iDevRoomNum;
                        iDevID = cDataReader.GetInt32(iActvtDevIdCol);
                        iPatternNm = cDataReader.IsDBNull(iAssocDevGrpCol) ? 0 : cDataReader.GetInt32(iAssocDevGrpCol);
                    }
                    //Update Action table
                    if (sActvtIds != "")
                    {
                        // The last action has no following row, so its end is dtActStart plus the
                        // summed Duration, taken as minutes.
                        if (iActionId == 1)
                        {
                            iActionId = cDbConnett.Insert("ActionTbl", "[iCpId],[iDevId],[StartTime],[EndTime],[Duration],[iNumOfActvt],[iDevRoomId]", iCpIdOld + "," + iDevID + ",'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtActStart) + "','" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtActStart.AddMinutes(iDurSum)) + "'," + iDurSum + "," + iNumOfActivity + "," + iDevRoomNumold, "[iActionId]");
                        }
                        else
                        {
                            table.Rows.Add(new object[] { iCpIdOld, iDevID, String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtActStart), String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtActStart.AddMinutes(iDurSum)), iDurSum, iNumOfActivity, iDevRoomNumold });
                        }

                        if (iPatternNm != iDevRoomNmtmp && iDevRoomNmtmp == 0)
                        {
                            table.Rows.Add(new object[] { iCpIdOld, iPatternNm, String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtLastExitTime), String.Format("{0:yyyy-MM-dd HH:mm:ss}",
                                dtActStart.AddMinutes(activityDurTmp)), activityDurTmp, iNumOfActivitytmp, iPatternNm });
                        }

                        // Member activities of the final action are listed in the same way as at
                        // each room change.
                        foreach (string sActvtIds_Tmp in sActvtIds.Replace("[ActvtId]", "").Replace("OR", "").Replace(" ", "").Split('=').Where(o => !string.IsNullOrEmpty(o)))
                        {
                            updateTable.Rows.Add(new object[] { sActvtIds_Tmp, iDevRoomID, iActionId });
                        }
                        iActionId++;
                    }
                    cDataReader.Close();
                }

                if (cDbConnett != null)
                    cDbConnett.DbClose();

                if (cDbGRead != null)
                    cDbGRead.DbClose();
            }
            catch (Exception e)
            {
                // The error is only logged. Rows already added to table and updateTable stay
                // there, and UpdateMe still writes them, just as the reopened action stays marked
                // with -1.
                logger.Error(e, e.ToString());
                if (cDataReader != null)
                    cDataReader.Close();

                if (cDbConnett != null)
                    cDbConnett.DbClose();

                if (cDbGRead != null)
                    cDbGRead.DbClose();
            }
        }

        /// <summary>
        /// Updates the action table from the requested range
        /// </summary>
        /// <param name="sCpInRange">Panels</param>
        /// <param name="iFromActivityId">First activity</param>
        /// <param name="iToActivityId">Last activity</param>
        private void UpdateMe(ref String[] sCpInRange, int iFromActivityId, int iToActivityId)
        {
            // Logging the first and last entries means an empty sCpInRange throws here, before any
            // panel is processed.
            logger.Info(string.Format("###Started Update Action sCpInRange[0]: {0} ; sCpInRange[n]: {1}", sCpInRange[0], sCpInRange[sCpInRange.Length - 1]), true, MethodPhase.Start);

            //Read data from devices tables and group them
            int every10Percentage = sCpInRange.Count() / 10;
            int percentDone = 0;
            DataTable table = null;
            foreach (string sCp in sCpInRange)
            {

                // The column order must match the object arrays StartUpdate adds: panel, device,
                // start, end, duration, activity count, room.
                table = new DataTable("ActionTbl");
                table.Columns.Add("iCpId", typeof(Int32));
                table.Columns.Add("iDevId", typeof(Int32));
                table.Columns.Add("StartTime", typeof(DateTime));
                table.Columns.Add("EndTime", typeof(DateTime));
                table.Columns.Add("Duration", typeof(Double));
                table.Columns.Add("iNumOfActvt", typeof(Int32));
                table.Columns.Add("iDevRoomId", typeof(Int32));

                // updateTable rows are (ActvtId, ActvtGroupId, ActionId) and are handed to the
                // ActvtTblSPBulk stored procedure.
                DataTable updateTable = new DataTable("ActvtTbl");
                updateTable.Columns.Add(new DataColumn("ActvtId", typeof(Int32)));
                updateTable.Columns.Add(new DataColumn("ActvtGroupId", typeof(Int32)));
                updateTable.Columns.Add(new DataColumn("ActionId", typeof(Int32)));

                // Progress is logged every count/10 panels. With 25 panels that is every 2,
                // printed as percentDone × 10 / 2 = 0, 10, 20 and so on; with fewer than 10 panels
                // the step is 0 and no progress line is logged.
                if (every10Percentage > 0 && percentDone % every10Percentage == 0)
                {
                    logger.InfoS("UpdateMe() ActionTbl " + ((percentDone * 10 / every10Percentage)).ToString() + "% percents done");
                }

                // Each panel gets fresh tables, so one panel's rows are written before the next
                // panel is read.
                StartUpdate(iFromActivityId, iToActivityId, sCp, ref table, ref updateTable);
                logger.InfoS("finished update : " + sCp);
                SqlDatabase cDbConnett = null;
                try
                {
                    cDbConnett = new SqlDatabase();
                    // Actions are bulk-inserted before the activity rows go to the procedure. A
                    // failure in either is logged and appended to sErrMsg, and the loop moves on
                    // to the next panel.
                    cDbConnett.runBulkInsert(table);
                    cDbConnett.updateStoredProcedure(updateTable, "ActvtTblSPBulk");
                }
                catch (Exception ex)
                {
                    logger.Error(ex, "UpdateMe");
                    sErrMsg += ex.ToString();
                }
                finally
                {
                    if (cDbConnett != null)
                        cDbConnett.DbClose();
                }
                percentDone++;

            }//end sCp
            logger.Info(string.Format("###Ended Update Action sCpInRange[0]: {0} ; sCpInRange[n]: {1}", sCpInRange[0], sCpInRange[sCpInRange.Length - 1]), true, MethodPhase.End);
        }

        /// <summary>
        /// sCpInRange holds panel ids as text, and StartUpdate parses each one with ToIdText.
        /// </summary>
        public void Update(ref String[] sCpInRange, int iActivityIdFrom, int iActivityIdToId)
        {
            UpdateMe(ref sCpInRange, iActivityIdFrom, iActivityIdToId);
        }


        /// <summary>
        /// Draw and saves all relevant histograms
        /// </summary>
        private void UpdateMyHistogram()
        {
            // Builds an action-mode, all-week generator that outputs a histogram, and runs it.
            ActvtHistogramCls updateActionHistogram = new ActvtHistogramCls(E_ActvtHistMode.E_ACTVT_HIST_MODE_ACTION,
                E_ActvtAnalysisMode.E_ANALYSIS_MODE_ALL_WEEK, E_ActvtHistOutput.E_ACTVT_HIST_OUTPUT_HISTOGRAM);
            updateActionHistogram.Update();
        }

        /// <summary>
        /// Draw and saves all relevant histograms
        /// </summary>
        public override void Histogram()
        {
            // The base class's histograms run first, then the action histogram.
            base.Histogram();
            UpdateMyHistogram();
        }
    }
}
