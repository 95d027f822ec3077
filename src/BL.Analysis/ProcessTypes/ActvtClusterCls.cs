/*
 * Groups each panel device's actions into clusters: consecutive actions whose gap is no longer
 * than a per-device span in minutes. It writes those clusters and an action-to-cluster map to the
 * database. Update runs the inherited update first and then UpdateMe. For every panel, UpdateMe
 * finds the devices with actions since a time taken from the activity id range, reads each
 * device's span with GetClustSpan, lets StartUpdate fill two in-memory tables, and bulk-inserts
 * them. A second set of helpers works on the largest activity or cluster groups of a device. For
 * each, it stores the average and standard deviation of start time, end time and duration,
 * measured against a reference row, together with a pattern row. Most helpers append caught
 * exceptions to the inherited sErrMsg and return a default value instead of throwing.
 */
namespace BL.Analysis.ProcessTypes
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Linq;
    using WeR.Infrastructure.Logging;
    using WeR.Infrastructure.Logging.Entites;

    /// <summary>
    /// This class handles creating ActvtCluster 
    /// </summary>
    public class ActvtClusterCls : ActionCls
    {
        #region Members

        // determine the max activity per minute
        const int MAX_ACTVT_DEV = 25;
        
        //  min cluster span for magnetic sensor
        const int MIN_CLUST_SPAN_MAG = 20;
        
        //  min cluster span for IR sensor
        const int MIN_CLUST_SPAN_IR = 2;

        // combined activity
        const int COMBINED_ACTVT_BASE = 20;

        //  default cluster span
        const int DEFAULT_CLUST_SPAN = 3;
        
        /// <summary>
        /// Created in the constructor and used for the begin, progress and end messages of Update
        /// and UpdateMe; GetCpDvTypeInRange logs its errors through UpdateAnalysisConstants.logger
        /// instead.
        /// </summary>
        private readonly WeR.Infrastructure.Logging.Logger logger;

        #endregion // Members

        #region Constructors

        public ActvtClusterCls()
        {
            // Ties every entry to this type and to the BL_ANALYSIS logical unit.
            logger = new WeR.Infrastructure.Logging.Logger(typeof(ActvtClusterCls), WeRLogicalUnit.BL_ANALYSIS);
        }

        #endregion // Constructors

        #region Methods

        /// <summary>
        /// Gets the GrpMinRatio value.
        /// </summary>
        private string GetGrpMinRatio()
        {
            string sTmp;
            
            // A new Phase1Cls is created only to reach its fixed configuration XML and its
            // configuration id.
            Phase1Cls o = new Phase1Cls();
            // Reads item 9 of the cd element whose id matches iXmlCnfigId and returns it as raw
            // text, so any conversion and its failure is left to the caller.
            sTmp = new XmlData(o.Phase1FixedCnfig).XmlRead("/fixed_cnfig/cd[id", o.iXmlCnfigId, 9);                

            return sTmp;
        }

        /// <summary>
        /// Gets the GrpTopPercent value.
        /// </summary>
        private string GetGrpTopPercent()
        {
            string sTmp;

            Phase1Cls o = new Phase1Cls();
            // Same lookup with item 10; ProcessTopGrps splices this text directly into a TOP ...
            // PERCENT clause, so it must be a number the SQL server accepts there.
            sTmp = new XmlData(o.Phase1FixedCnfig).XmlRead("/fixed_cnfig/cd[id", o.iXmlCnfigId, 10);

            return sTmp;
        }
        /// <summary>
        /// Builds the clusters of the device's actions (ordered by start time).
        /// A new cluster starts when the gap to the previous action exceeds iMaxSpan.
        /// The first cluster is inserted into ClusterTbl, the following ones are added to table,
        /// and each action with its cluster id is added to activeDataTbale.
        /// </summary>
        private void StartUpdate(int iFromId, int iIdToId, string sCpId,
            string sDvId, 
            double iMaxSpan,
            ref DataTable activeDataTbale, ref DataTable table)
        {
            SqlDataReader DbRder = null;
            SqlDataReader DbRder2 = null;
            SqlDatabase cDbConnett = null;
            SqlDatabase cDbConnett2 = null;
            SqlDatabase cDbConnett3 = null;

            // dActvtPrev holds the duration of the row read last; it is added to dActvtAcmlt only
            // when the next row arrives or after the loop, so each action's duration is counted
            // once.
            double dActvtPrev = 0, dActvtAcmlt = 0;
            // iPrevDevId doubles as the "a row has already been read" flag: it stays 0 until the
            // first row is stored, which relies on device ids being positive.
            int iPrevDevId = 0, iPrevCpId = 0, iPrevDevRoomId = 0, iActCount = 0;
            double iInactvtDur = 0;
            int iClusterId = 0, pGrpId = 0;
            bool bDo = false;
            // Placeholder dates; the ones that reach the tables are all overwritten from reader
            // rows or from the ClusterTbl lookup first.
            DateTime dPrev = Convert.ToDateTime("01/01/01");
            DateTime dCurrStart = Convert.ToDateTime("01/01/01");
            DateTime dCurrEnd = Convert.ToDateTime("01/01/01");
            DateTime dDt_2 = Convert.ToDateTime("01/01/01");
            DateTime dTempSt = Convert.ToDateTime("01/01/01");
            DateTime dStamp = Convert.ToDateTime("01/01/01");
            // Action ids of the open cluster, kept as an "[iActionId] = n OR ..." string and split
            // back into ids when the cluster closes.
            string sSvActvIds = "";
            
            try
            {
                cDbConnett = new SqlDatabase();
                cDbConnett2 = new SqlDatabase();
                cDbConnett3 = new SqlDatabase();
                TimeSpan dt;
                // Parsing throws on non-numeric ids, which the catch turns into two empty tables,
                // and normalises the text, e.g. "007" becomes "7", before it is placed in SQL.
                sCpId = Int32.Parse(sCpId).ToString();
                sDvId = Int32.Parse(sDvId).ToString();
                // update the cluster Tbl
                iInactvtDur = iMaxSpan;
                // First read of the highest ClusterId recorded for this panel and device; one less
                // than that is taken as the cluster to reopen.
                iClusterId = cDbConnett3.GetMaxId("[ClusterId]", "[ClusterTbl]", "[iCpId]=" + sCpId + " AND [iDevId]=" + sDvId);

                iClusterId -= 1;

                // iCPID = -1 marks the cluster is being updated 
                string sAdd = "";
                // Only a positive id names a cluster to reopen. Its start time becomes the lower
                // bound of the action query, so its actions and all later ones are clustered
                // again. Its iCpId is set to -1, so it no longer matches this panel's filter.
                if(iClusterId > 0)
                {
                    cDbConnett3.GetDateTime(ref dStamp, "[ClusterTbl]", "[StartTime]", "[ClusterId]=" + iClusterId.ToString(), "");                    
                    sAdd = " AND [StartTime]>='" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dStamp) + "'";
                    cDbConnett3.UpdateTbl("[ClusterTbl]", "[iCpId]= -1 ", "[ClusterId]=" + iClusterId.ToString());
                }

                // Read again after the -1 mark, so the marked row no longer counts. From here
                // iClusterId is the id given to each new cluster in the action map, and the value
                // 1 selects the direct-insert path below.
                iClusterId = cDbConnett3.GetMaxId("[ClusterId]", "[ClusterTbl]", "[iCpId]=" + sCpId + " AND [iDevId]=" + sDvId);
                // Ascending start order is required by the gap test, which compares each row only
                // with the end of the row before it.
                DbRder2 = cDbConnett3.SelectData("[ActionTbl]", "[iActionId],[iCpId],[iDevId],[StartTime],[EndTime],[Duration],[iClusterId],[iDevRoomId]", "[iCpId] ="
                    + sCpId + " AND [iDevId]=" + sDvId + sAdd,
                    "[StartTime] ASC");
                if (null != DbRder2)
                {
                    while (DbRder2.Read())
                    {
                        // if previous is not the 1st
                        if(iPrevDevId > 0)
                        {
                            dDt_2 = DbRder2.GetDateTime(3);
                            
                            // Gap is this start minus the previous end. With a span of 3, a
                            // previous end of 10:00 and a start of 10:05 give 5 > 3 and a new
                            // cluster. A start of 10:03 gives exactly 3 and stays, because the
                            // test is strictly greater. Overlaps give a negative gap and never
                            // split for a non-negative span.
                            dt = dDt_2.Subtract(dCurrEnd);

                            // Activiy separator
                            if (dt.TotalMinutes > iInactvtDur)
                                bDo = true;

                            // The previous action is counted here, when its successor is seen,
                            // whether or not a cluster closes. For n actions the written cluster
                            // then has count n and the sum of their durations. Example: durations
                            // 2 and 3 followed by a gap give ActvtCount 2 and ActvtAcmltDur 5.
                            dActvtAcmlt += dActvtPrev;
                            iActCount++;
                        }
                        else
                        {
                            // The first row overall opens the first cluster at its own start time.
                            dTempSt = DbRder2.GetDateTime(3);
                            iActCount = 0;
                            dActvtAcmlt = 0;
                        }

                        // New cluster
                        if (bDo)
                        {
                            // The closed cluster runs from its first action's start to the
                            // previous action's end, because the current row already belongs to
                            // the next cluster.
                            dt = dCurrEnd.Subtract(dTempSt);
                            // Despite its name, dCurrStart is written below as the closed
                            // cluster's end time.
                            dCurrStart = dCurrEnd;

                            // if first row the insert
                            if(iClusterId == 1)
                            {
                                // When the id is 1, the row goes straight into ClusterTbl and
                                // Insert returns its ClusterId, which replaces iClusterId so the
                                // map and later ids follow it. GroupId receives the value 1, and
                                // ClusterGroupId receives 0 because pGrpId is never changed in
                                // this method.
                                iClusterId = cDbConnett.Insert("[ClusterTbl]", "[iCpId], [iDevId] , [StartTime] ,[EndTime] ,[Duration],[ActvtCount],[ActvtAcmltDur], [ClusterGroupId] ,[GroupId],[iDevRoomId]",
                                iPrevCpId + "," + iPrevDevId + ",'"
                                + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dTempSt) + "','"
                                + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dCurrStart) + "'," + dt.TotalMinutes + "," + iActCount + "," + dActvtAcmlt + ","
                                + pGrpId + "," + iClusterId + "," + iPrevDevRoomId, "[ClusterId]");

                                // since we can't get iClusterId, we add a column in iAnd use temp table
                                foreach (var sAct in sSvActvIds.Replace("[iActionId]", "").Replace("OR", "").Replace(" ", "").Split('=').Where(o => !string.IsNullOrEmpty(o)))
                                {
                                    // The id list is parsed by removing "[iActionId]", "OR" and
                                    // spaces and then splitting on '='. "[iActionId] = 5 OR
                                    // [iActionId] = 7" becomes "=5=7" and then the ids "5" and
                                    // "7", each paired with the cluster id.
                                    activeDataTbale.Rows.Add(new object[] {sAct, iClusterId});
                                }

                                // Later clusters take consecutive ids after the inserted one.
                                iClusterId++;
                            }
                            else
                            {
                                
                                // Later clusters are only queued for the bulk insert in UpdateMe.
                                // The row has no ClusterId column, so the counted iClusterId is
                                // written into GroupId and into the action map.
                                table.Rows.Add(new object[] { iPrevCpId, iPrevDevId, dTempSt, dCurrStart, dt.TotalMinutes, iActCount, dActvtAcmlt, pGrpId, iClusterId, iPrevDevRoomId });

                                // create new cluster on existing cluster list
                                foreach (var sAct in sSvActvIds.Replace("[iActionId]", "").Replace("OR", "").Replace(" ", "").Split('=').Where(o => !string.IsNullOrEmpty(o)))
                                {
                                    activeDataTbale.Rows.Add(new object[] { sAct, iClusterId });
                                }
                                iClusterId++;
                            }
                            // The current row opens the new cluster. Its start and id begin the
                            // new state, and its duration is added later like any other.
                            dTempSt = DbRder2.GetDateTime(3);
                            iActCount = 0;
                            dActvtAcmlt = 0;
                            bDo = false;
                            sSvActvIds = "[iActionId] = " + DbRder2.GetInt32(0);
                        }
                        else
                        {     
                            // Same cluster: the id is appended with " OR ", or starts the list on
                            // the very first row.
                            sSvActvIds += sSvActvIds != "" ? " OR [iActionId] = " + DbRder2.GetInt32(0) : "[iActionId] = " + DbRder2.GetInt32(0);
                        }

                        // get current row data
                        iPrevCpId = DbRder2.GetInt32(1);
                        iPrevDevId = DbRder2.GetInt32(2);
                        // A NULL room id falls back to the device id.
                        iPrevDevRoomId = (DbRder2.IsDBNull(7)) ? DbRder2.GetInt32(2) : DbRder2.GetInt32(7);
                        dPrev = DbRder2.GetDateTime(3);
                        dCurrEnd = DbRder2.GetDateTime(4);
                        // GetDouble needs the Duration column to be a float on the server; the
                        // value waits until the next row or the end of the loop to be accumulated.
                        dActvtPrev = DbRder2.GetDouble(5);                        
                    }

                    // let's handle the last activity: Insert the cluster that the last activity belongs to!!
                    if (sSvActvIds != "")
                    {
                        // After the last row, the open cluster is closed the same way, adding the
                        // last action that no following row counted.
                        dActvtAcmlt += dActvtPrev;
                        iActCount++;
                        dt = dCurrEnd.Subtract(dTempSt);
                        dCurrStart = dCurrEnd;

                        // insert only if this is the entry for the 1st cluster
                        if(iClusterId == 1)
                        {
                            // Nothing has been written yet and the id is 1, so the last (possibly
                            // only) cluster is inserted directly; the id is not advanced because
                            // nothing follows.
                            iClusterId = cDbConnett.Insert("[ClusterTbl]", "[iCpId], [iDevId] , [StartTime] ,[EndTime] ,[Duration],[ActvtCount],[ActvtAcmltDur], [ClusterGroupId] ,[GroupId],[iDevRoomId]",
                                iPrevCpId + "," + iPrevDevId + ",'"
                                + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dTempSt) + "','"
                                + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dCurrStart) + "'," + dt.TotalMinutes + "," + iActCount + "," + dActvtAcmlt + ","
                                + pGrpId + "," + iClusterId + "," + iPrevDevRoomId, "[ClusterId]");

                            // since we can't get iClusterId, we add a column in iAnd use temp table
                            foreach (var sAct in sSvActvIds.Replace("[iActionId]", "").Replace("OR", "").Replace(" ", "").Split('=').Where(o => (!string.IsNullOrEmpty(o))))
                            {                                
                                activeDataTbale.Rows.Add(new object[] { sAct, iClusterId });
                            }                                                        
                        }
                        else
                        {
                            // Otherwise the last cluster joins the bulk table under the current
                            // counter.
                            table.Rows.Add(new object[] { iPrevCpId, iPrevDevId, dTempSt, dCurrStart, dt.TotalMinutes, iActCount, dActvtAcmlt, pGrpId, iClusterId, iPrevDevRoomId });

                            // since we can't get iClusterId, we add a column in iAnd use temp table
                            foreach (var sAct in sSvActvIds.Replace("[iActionId]", "").Replace("OR", "").Replace(" ", "").Split('=').Where(o => (!string.IsNullOrEmpty(o))))
                            {
                                activeDataTbale.Rows.Add(new object[] { sAct, iClusterId});
                            }
                        }
                    }
                    
                    DbRder2.Close();
                }

                // The normal path closes all three connections; the catch repeats the same closes.
                if (cDbConnett != null)
                    cDbConnett.DbClose();

                if (cDbConnett2 != null)
                    cDbConnett2.DbClose();

                if (cDbConnett3 != null)
                    cDbConnett3.DbClose();
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                // Emptying both tables on any failure makes UpdateMe bulk-write nothing for this
                // device instead of a partial set.
                activeDataTbale.Clear();
                table.Clear();

                if (DbRder != null)
                    DbRder.Close();

                if (DbRder2 != null)
                    DbRder2.Close();

                if (cDbConnett != null)
                    cDbConnett.DbClose();

                if (cDbConnett2 != null)
                    cDbConnett2.DbClose();

                if (cDbConnett3 != null)
                    cDbConnett3.DbClose();
            }
        }

        /// <summary>
        /// Gets the number of days with activity for the panel
        /// If sDyInWk is empty then we count all days, else only that day of the week
        /// </summary>
        private int GetToalDays(ref SqlDatabase cDbConnett, string sCp, string sDyInWk)
        {
            SqlDataReader DbRder = null;
            int iVal = 0;
            string sDydtm = "";

            try
            {
                // A non-numeric panel id throws, is recorded in sErrMsg and yields 0.
                sCp = Int32.Parse(sCp).ToString();
                // Single quotes are doubled so the day name stays inside its SQL string literal.
                sDyInWk = sDyInWk.Replace("'", "''");
                // With a day name, only dates whose DATENAME weekday matches are counted.
                // SaveTopResults passes DayOfWeek names such as "Monday", which match only when
                // the server returns English names.
                sDydtm = sDyInWk != "" ? "(DATENAME(weekday,[DateTime])='" + sDyInWk + "') AND " : "";
                // Style 103 turns each DateTime into a dd/mm/yyyy string, so counting distinct
                // strings counts distinct calendar days; three activities on two dates give 2.
                DbRder = cDbConnett.SelectData("ActvtTbl", "count(distinct(convert(varchar, [DateTime], 103)))", sDydtm + "(CpId = " + sCp + ")", "");
                if (null != DbRder)
                {
                    while (DbRder.Read())
                    {
                        // The aggregate yields one row; 0 is returned when nothing is read or the
                        // read fails.
                        iVal = DbRder.GetInt32(0);
                    }
                    DbRder.Close();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (DbRder != null)
                    DbRder.Close();
            }

            return iVal;
        }
        
        /// <summary>
        /// Gets the average of the field in the group
        /// </summary>
        private float GetAvg(ref SqlDatabase cDbConnett, string sField, string sFieldVal, string sGrpId, int iActvtType)
        {
            SqlDataReader DbRder = null;
            float dVal = 0;
            string sTemp = "";

            try
            {
                // For time fields, each row becomes the minutes from the reference time sFieldVal
                // to the row's time of day; style 108 keeps only hh:mm:ss. A reference of 08:00:00
                // and a row at 08:15 give 15. For [Duration] the column is used as is and
                // sFieldVal is ignored.
                sTemp = !string.Equals(sField, "[Duration]") ? "DATEDIFF(mi, '" + sFieldVal + "', convert(varchar, " + sField + ", 108))" : sField;
                // iActvtType 1 reads activity rows by ActvtGroupId; every other value reads
                // cluster rows by ClusterGroupId.
                DbRder = cDbConnett.SelectData((iActvtType == 1) ? "[ActvtTbl]" : "[ClusterTbl]", "AVG(" + sTemp + ")", "(" + ((iActvtType == 1) ? "[ActvtGroupId]" : "[ClusterGroupId]") + " = " + sGrpId + ")", "");
                if (null != DbRder)
                {
                    while (DbRder.Read())
                    {
                        // GetFloat needs a real-typed result; a read error goes to sErrMsg and 0
                        // is returned.
                        dVal = DbRder.GetFloat(0);
                    }
                    DbRder.Close();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (DbRder != null)
                    DbRder.Close();
            }

            return dVal;
        }

        /// <summary>
        /// Gets the standard deviation of the field in the group
        /// </summary>
        private float GetStdev(ref SqlDatabase cDbConnett, string sField, string sFieldVal, string sGrpId, int iActvtType)
        {
            SqlDataReader DbRder = null;
            float dVal = 0;
            string sTemp = "";

            try
            {
                // Same per-row expression as GetAvg, so the deviation is in minutes around the
                // same reference. STDEV over a single row gives NULL, which GetFloat cannot read,
                // so such a group ends in the catch with 0.
                sTemp = !string.Equals(sField, "[Duration]") ? "DATEDIFF(mi, '" + sFieldVal + "', convert(varchar, " + sField + ", 108))" : sField;
                DbRder = cDbConnett.SelectData((iActvtType == 1) ? "[ActvtTbl]" : "[ClusterTbl]", "STDEV(" + sTemp + ")", "(" + ((iActvtType == 1) ? "[ActvtGroupId]" : "[ClusterGroupId]") + " = " + sGrpId + ")", "");
                if (null != DbRder)
                {
                    while (DbRder.Read())
                    {
                        dVal = DbRder.GetFloat(0);
                    }
                    DbRder.Close();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (DbRder != null)
                    DbRder.Close();
            }

            return dVal;
        }

        /// <summary>
        /// Gets the GetMidActvtInGrp value.
        /// </summary>
        private int GetMidActvtInGrp(ref SqlDatabase cDbConnett, ref string pMidStVal, ref string pMidEndVal, ref float pMidDurVal, string sGrpId, int iRecCount, int iActvtType)
        {
            SqlDataReader DbRder = null;
            int iMidPt = 0;

            try
            {
                // Type 1 selects the group's activity rows and type 2 its cluster rows. Times come
                // back as hh:mm:ss strings (style 108), the form GetAvg and GetStdev use as their
                // reference.
                DbRder = (iActvtType == 1) ?
                    cDbConnett.SelectData("[ActvtTbl]", "TOP 50 PERCENT  [ActvtId],convert(varchar,[DateTime], 108),convert(varchar,[EndTime] , 108),[Duration]", "([ActvtGroupId] = " + sGrpId + ")", "[ActvtId] desc") :
                    ((iActvtType == 2) ?
                        cDbConnett.SelectData("[ClusterTbl]", "TOP 50 PERCENT  [ClusterId],convert(varchar,[StartTime] , 108),convert(varchar,[EndTime]   , 108),[Duration]", "([ClusterGroupId] = " + sGrpId + ")", "[ClusterId] desc")
                        : null
                    );

                // Any other type leaves the reader null, so 0 is returned and the ref values keep
                // what the caller passed.
                if (null != DbRder)
                {
                    while (DbRder.Read())
                    {
                        // Only the first row is used: under the descending id order it is the row
                        // with the highest id in the group.
                        iMidPt = DbRder.GetInt32(0);
                        pMidStVal = DbRder.GetString(1);
                        pMidEndVal = DbRder.GetString(2);
                        pMidDurVal = DbRder.GetFloat(3);
                        break;
                    }
                    DbRder.Close();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (DbRder != null)
                    DbRder.Close();
            }

            // 0 means no row was read or the query failed, and ProcessTopGrps skips the group in
            // that case.
            return iMidPt;
        }        

        /// <summary>
        /// Saves the group's average and standard deviation and its standard pattern row
        /// iActvtType: 1 - Actvt, 2 - Cluster
        /// </summary>
        private void SaveTopResults(ref SqlDatabase cDbConnett, ref SqlDataReader DbRder, string sField, string sFieldVal, string sAnlysisId, int iTotalDays, string sCp, string sDev, int iActvtType)
        {
            // DbRder must be positioned on an ActvtGroupTbl row; its column 0 is the group id that
            // selects the rows to aggregate.
            float dAvg = GetAvg(ref cDbConnett, sField, sFieldVal, Convert.ToString(DbRder.GetInt32(0)), iActvtType);
            float dStdev = GetStdev(ref cDbConnett, sField, sFieldVal, Convert.ToString(DbRder.GetInt32(0)), iActvtType);
            // The average and deviation go into a new GrpAnalysisTbl row, and the returned id
            // links them to the pattern row inserted below.
            int iResultId = cDbConnett.Insert("[GrpAnalysisTbl]", "[GrpAvgAnalysis],[GrpStdevAnalysis]",
                dAvg + "," + dStdev,
                "[GrpAnalysisId]");

            // The weekday of the group's start time (column 5) narrows the day count, while
            // iTotalDays counts all active days of the panel.
            string sDay = DbRder.GetDateTime(5).DayOfWeek.ToString();

            int iTotalDaysGrp = GetToalDays(ref cDbConnett, sCp, sDay);

            // Values follow the column list in order, and the last seven columns are written as 0.
            cDbConnett.Insert("[StdPtrnTbl]",
                "[iCpId] ,[iDevId] ,[AnalysisTypeId],[AnalysisResultId] ,[GrpId] ,[StdPtrnGrpTypeId],[sTime],[eTime],[iTotalDys] ,[iGrpTotalDys],[iCountAtHome],[iCount] ,[iConsistence],[iReliability],[iActvtGrade],[iInactvtGrade],[iTotalGrade]",
                sCp + "," + sDev + "," + sAnlysisId + "," + iResultId + "," + DbRder.GetInt32(0) + "," + iTotalDaysGrp + ",'" +
                String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(5)) + "','" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", DbRder.GetDateTime(6)) + "'," +
                iTotalDays + "," + DbRder.GetInt32(4) + ",0,0,0,0,0,0,0",
                "[ActvtStdPtrnTblId]");
        }

        /// <summary>
        /// Find the top(as defined in configuration) 
        /// groups in ActvtGroupTbl for the panel and device
        /// and save the start time, end time and duration analysis of each
        /// </summary>
        private void ProcessTopGrps(ref SqlDatabase cDbConnett, ref SqlDatabase cDbConnett2, string sCp, string sDev, int iTotalDays, float iMinDaysTh)
        {
            SqlDataReader DbRder = null;
            string sTop = "";

            try
            {
                // Both ids are normalised by parsing before being concatenated into SQL; a bad id
                // ends in the catch.
                sCp = Int32.Parse(sCp).ToString();
                sDev = Int32.Parse(sDev).ToString();
                sTop = GetGrpTopPercent();

                // Keeps groups whose ActvtNum exceeds iMinDaysTh, largest first, limited to the
                // configured top percentage.
                DbRder = cDbConnett.SelectData("[ActvtGroupTbl]",
                    "TOP " + sTop + " PERCENT *",
                    "([ActvtNum] > " + iMinDaysTh + ") AND ([iCpId]= " + sCp + ") AND ([iDvId]= " + sDev + ")", "[ActvtNum] desc");

                if (null != DbRder)
                {
                    while (DbRder.Read())
                    {
                        string sMidStVal = "";
                        string sMidEndVal = "";
                        float dDurMidVal = 0;

                        // cDbConnett2 runs all per-group queries and inserts while cDbConnett's
                        // reader is still open over the groups. Column 1 is the group type passed
                        // as iActvtType, so one loop serves both activity and cluster groups.
                        if (GetMidActvtInGrp(ref cDbConnett2, ref sMidStVal, ref sMidEndVal, ref dDurMidVal, Convert.ToString(DbRder.GetInt32(0)), DbRder.GetInt32(4), DbRder.GetInt32(1)) > 0)
                        {
                            // analyses start time
                            SaveTopResults(ref cDbConnett2, ref DbRder, (DbRder.GetInt32(1) == 1) ? "[DateTime]" : "[StartTime]", sMidStVal, ((int)E_ActvtAnalysisType.ANALYSIS_TYPE_GRP_START_TIME).ToString(), iTotalDays, sCp, sDev, DbRder.GetInt32(1));
                            // analyses end time
                            SaveTopResults(ref cDbConnett2, ref DbRder, "[EndTime]", sMidEndVal, ((int)E_ActvtAnalysisType.ANALYSIS_TYPE_GRP_END_TIME).ToString(), iTotalDays, sCp, sDev, DbRder.GetInt32(1));
                            // analyses duration
                            SaveTopResults(ref cDbConnett2, ref DbRder, "[Duration]", dDurMidVal.ToString(), ((int)E_ActvtAnalysisType.ANALYSIS_TYPE_GRP_DURATION).ToString(), iTotalDays, sCp, sDev, DbRder.GetInt32(1));
                        }
                    }
                    DbRder.Close();
                }
            }
            catch (Exception ex)
            {
                sErrMsg += ex.ToString();
                if (DbRder != null)
                    DbRder.Close();
            }
        }

        /// <summary>
        /// Gets the cluster time length (minutes) of the device
        /// from the activity logic set of the panel.
        /// If it can't be read the default cluster span is used.
        /// </summary>
        private double GetClustSpan(string sCpId, int iDvId)
        {
            // Starts at the default of 3 minutes, and it stays there when the id parse, the query
            // or the number parse throws.
            double dClustSpan = DEFAULT_CLUST_SPAN;
            SqlDatabase db = null;

            try
            {
                db = new SqlDatabase();
            
                sCpId = Int32.Parse(sCpId).ToString();
                // Joins the panel's user row to its activity logic set and takes the span set for
                // this device. Double.Parse uses the current culture's number format.
                dClustSpan = Double.Parse(db.GetItem(
                        "CpUsrTbl INNER JOIN ActvtLogicTbl ON CpUsrTbl.ActvtLogicTbl_iSetId = ActvtLogicTbl.iSetId",
                        "ActvtLogicTbl.iSpan",
                        "CpUsrTbl.iCpId=" + sCpId + " AND " + "ActvtLogicTbl.iDevId=" + iDvId)
                );

                db.DbClose();
            }
            catch (Exception)
            {
                // The failure is not added to sErrMsg; the caller just receives the default span.
                if (db != null)
                    db.DbClose();
            }

            return dClustSpan;
        }

        /// <summary>
        /// Gets the distinct devices of the panel's actions
        /// since the first activity in the given activity id range.
        /// </summary>
        internal List<string> GetCpDvTypeInRange(string sCpId, int iFromId, int iToId)
        {
            SqlDataReader DbRder = null;
            SqlDatabase cDbConnett = null;
            List<string> oList = new List<string>();            
            DateTime dTemp;

            try
            {
                cDbConnett = new SqlDatabase();
                sCpId = Int32.Parse(sCpId).ToString();
                // dTemp is preset to the current time before the lookup below.
                dTemp = DateTime.Now;
                // Reads the DateTime of one activity of the panel whose id is greater than iFromId
                // and at most iToId.
                cDbConnett.GetDateTime(ref dTemp, "[ActvtTbl]", "TOP 1 [DateTime]", "[CpId] =" + sCpId + " AND [ActvtId]>" + iFromId + " AND [ActvtId]<=" + iToId, "");
                // Every device of the panel with an action starting at or after that time is
                // returned as text, in ascending id order.
                DbRder = cDbConnett.SelectData("[ActionTbl]",
                    "DISTINCT([iDevId]) AS iRmId",
                    "[iCpId] =" + sCpId + " AND [StartTime]>='" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", dTemp) + "'",
                    "iRmId ASC");

                if (null != DbRder)
                {
                    while (DbRder.Read())
                    {
                        oList.Add(DbRder.GetInt32(0).ToString());
                    }
                    DbRder.Close();
                }

                if (cDbConnett != null)
                    cDbConnett.DbClose();
            }
            catch (Exception ex)
            {
                // Errors are logged instead of added to sErrMsg, and the ids collected so far are
                // still returned.
                UpdateAnalysisConstants.logger.Error(ex, "GetCpDvTypeInRange");

                if (DbRder != null)
                    DbRder.Close();

                if (cDbConnett != null)
                    cDbConnett.DbClose();
            }
            
            return oList;                
        }
        
        /// <summary>
        /// Forms the query 
        /// sCpInRange[] - being processed patnels
        /// iFromId-iToId for for the range of activities to be processes.
        /// </summary>
        private void UpdateMe(ref string[] sCpInRange, int iFromId, int iToId)
        {
            // counter
            int iCnt = 0;

            // sCpInRange must hold at least one panel id; the first and last are logged, so an
            // empty array throws here.
            logger.Info(String.Format("UpdateMe ActvtCluster sCpInRange[0]: {0} ; sCpInRange[n]: {1}", sCpInRange[0], sCpInRange[sCpInRange.Length-1]), 
                true, MethodPhase.BEGIN, null, "UpdateMe");

            int iTempCnt = 0;
            
            // each panel
            foreach (String sCpId in sCpInRange)
            {
                // each device
                foreach (String sDvTypeId in GetCpDvTypeInRange(sCpId, iFromId, iToId))
                {
                    // iTempCnt counts devices across all panels of this call, not per panel.
                    logger.Info(String.Format("Creating cluster row: {0} for panelId: {1}", iTempCnt++, sCpId), 
                        true, MethodPhase.IN_PROGRESS, null, "UpdateMe");
                    #region Prepare data table

                    // Create a new DataTable to hold cluster
                    DataTable tableCluster = new DataTable("ClusterTbl");

                    // Second the "Action" data table for the action to cluster map
                    DataTable tableAction = new DataTable();
                    // The action map pairs each action id with the cluster id StartUpdate gave it,
                    // and is later passed to ActionSPBulk.
                    tableAction.Columns.Add(new DataColumn("iActionId", typeof(Int32)));
                    tableAction.Columns.Add(new DataColumn("iClusterId", typeof(Int32)));

                    // Add the DataColumn using the constructor. (CLUSTER)
                    tableCluster.Columns.Add("iCpId", Type.GetType("System.Int32"));
                    // The column order matches the values StartUpdate adds to each row and its
                    // direct ClusterTbl insert; ClusterId is not a column here.
                    tableCluster.Columns.Add("iDevId", Type.GetType("System.Int32"));
                    tableCluster.Columns.Add("StartTime", Type.GetType("System.DateTime"));
                    tableCluster.Columns.Add("EndTime", Type.GetType("System.DateTime"));
                    tableCluster.Columns.Add("Duration", Type.GetType("System.Double"));
                    tableCluster.Columns.Add("ActvtCount", Type.GetType("System.Int32"));
                    tableCluster.Columns.Add("ActvtAcmltDur", Type.GetType("System.Double"));
                    tableCluster.Columns.Add("ClusterGroupId", Type.GetType("System.Int32"));
                    tableCluster.Columns.Add("GroupId", Type.GetType("System.Int32"));
                    tableCluster.Columns.Add("iDevRoomId", Type.GetType("System.Int32"));
                    #endregion

                    // GetClustSpan supplies the largest gap in minutes allowed inside one cluster;
                    // if StartUpdate fails, both tables come back empty.
                    StartUpdate(iFromId, iToId,                            
                        sCpId, sDvTypeId, GetClustSpan(sCpId, Int32.Parse(sDvTypeId)),
                        ref tableAction, ref tableCluster);
                    
                    #region insert the date using a bulk of all clusters!
                    SqlDatabase db = null;
                    try
                    {
                        db = new SqlDatabase();
                        // Clusters are bulk-inserted and waited for before the action map is
                        // handed to the ActionSPBulk stored procedure, which is waited for in
                        // turn.
                        db.runBulkInsert(tableCluster);
                        db.wait4BulkEnd();
                        db.updateStoredProcedure(tableAction, "ActionSPBulk");
                        db.wait4BulkEnd();
                    }
                    catch(Exception)
                    {
                        // A failed write moves on to the next device, and finally still closes the
                        // connection.
                        continue;
                    }
                    finally
                    {
                        if (db != null)
                        {
                            db.DbClose();
                        }
                    }
                    #endregion // insert the date using a bulk
                }

                iCnt++;
            }

            logger.Info(String.Format("UpdateMe ActvtCluster sCpInRange[0]: {0} ; sCpInRange[n]: {1}", sCpInRange[0], sCpInRange[sCpInRange.Length-1]), 
                true, MethodPhase.END, null, "UpdateMe");
        }
                
        /// <summary>
        /// This is the main entry point for the Cluster update
        /// after the base.Update is executed, so we update our sCpDvInRange
        /// with the newly registered new panel(s).
        /// We can use bulk insert now for cluster since we now the count of the cluster
        /// </summary>
        public void Update(ref string [] sCpInRange, int iFromActivityId, int iToActivityId)
        {
            // collect the panels: activity has been processed as well
            // 1. the new registered panels should get the Cluster analysis - so it must be done after base.Update
            // 2. If we will put call to this.Update in base.Update we will process the new panel once again! (we know that since it happens we got the performance graph exception!)
            logger.Info(String.Format("Update ActvtCluster sCpInRange[0]: {0} ; sCpInRange[n]: {1}", sCpInRange[0], sCpInRange[sCpInRange.Length - 1]), 
                true, MethodPhase.BEGIN, null, "Update");

            // update base class
            Stopwatch stopWatch = Stopwatch.StartNew();
            base.Update(ref sCpInRange, iFromActivityId, iToActivityId);
            stopWatch.Stop();
            logger.Info("base.Update() time=" + stopWatch.Elapsed.ToString(), 
                true, MethodPhase.IN_PROGRESS, null, "Update");

            Stopwatch stopWatch2 = Stopwatch.StartNew();
            // UpdateMe is timed and logged separately from the inherited update.
            UpdateMe(ref sCpInRange, iFromId, iToActivityId);
            stopWatch2.Stop();
            logger.Info("this.Update() time=" + stopWatch2.Elapsed.ToString(), 
                true, MethodPhase.IN_PROGRESS, null, "Update");

            logger.Info(String.Format("Update ActvtCluster sCpInRange[0]: {0} ; sCpInRange[n]: {1}", sCpInRange[0], sCpInRange[sCpInRange.Length - 1]), 
                true, MethodPhase.END, null, "Update");
        }
        
        /// <summary>
        /// Builds a cluster-mode histogram over the whole week with histogram output; Histogram
        /// calls it.
        /// </summary>
        void UpdateMyHistogram()
        {
            // cluster the day/week activity                 
            new ActvtHistogramCls(E_ActvtHistMode.E_ACTVT_HIST_MODE_CLUSTER, E_ActvtAnalysisMode.E_ANALYSIS_MODE_ALL_WEEK, E_ActvtHistOutput.E_ACTVT_HIST_OUTPUT_HISTOGRAM).Update();
        }

        public override void Histogram()
        {
            // The inherited histogram is computed first, then the cluster histogram is built on
            // top of it.
            base.Histogram();// calc the histogram
            UpdateMyHistogram();// update That histogram
        }
        #endregion // Methods
    }
}
