using System;
using System.Data.SqlClient;
using System.Linq;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;

namespace BL.Analysis.ProcessTypes
{
    /// <summary>
    /// This class assigns activity scenarios to the inactivity periods of each panel.
    /// 
    /// - Part 1: Scenario configuration/initialization
    ///   The method UpdateScnrio creates five activity scenarios for a panel:
    ///   Day, Noon, After noon, Night, and scenario5.
    ///   It narrows the time windows of the first four using OptmizeDefaultPeriods, which counts
    ///   the days the user was at home within a window and moves its boundaries until enough days match.
    /// 
    /// - Part 2: Matching and assignment
    ///   Each inactivity period of the panel is compared against the first four scenario windows,
    ///   handling periods that wrap around midnight, and gets the scenario with the highest match.
    ///   If the best match is below the minimum (50%), it gets scenario5.
    ///   Finally the start/end hours of each scenario are stored in ActvtScenarioTbl.
    /// </summary>
    public class ScenarioCls : DailyPatternCls
    {
        // Base windows (24-hour clock) used as default hour ranges for each scenario.

        private const int SCE1_BASE_START = 6;   // Day
        private const int SCE1_BASE_END = 11;    // Day

        private const int SCE2_BASE_START = 12;  // Noon
        private const int SCE2_BASE_END = 17;    // Noon

        private const int SCE3_BASE_START = 18;  // After noon
        private const int SCE3_BASE_END = 23;    // After noon

        /// <summary>
        /// Night is the only window that starts at 0, the base start that later window derivation
        /// tests against.
        /// </summary>
        private const int SCE4_BASE_START = 0;   // Night
        private const int SCE4_BASE_END = 5;     // Night

        private const int SCE5_BASE_START = 0;   // scenario5 covers the whole day
        private const int SCE5_BASE_END = 23;    // scenario5

        private const int MAX_DV_TYPES = 7;
        private const int MAX_SCENARIOS = 5;     // number of scenario slots: {Day, Noon, After noon, Night, scenario5}
        private const int MIN_PCNTG_VL = 50;     // minimum match percentage for a scenario to be chosen

        private const double MX_DUR_DIF = 1.5;
        private const double DUR_DIF_RTIO = 2d;
        /// <summary>
        /// Also serves as the fixed 70% score that GetMatchPrcntge gives a one-hour candidate
        /// ending just inside a window.
        /// </summary>
        private const double INVALID_AT_HM = 0.7;        // At-home ratio threshold (70% of days)
        private const int HIST_WIND_SPAN = 120;         // Look-back window: last 120 days for DailyPatternTbl analysis

        private readonly Logger logger;

        public ScenarioCls()
        {
            logger = new Logger(typeof(ScenarioCls), WeRLogicalUnit.Scenario);
        }

        /// <summary>
        /// Calculates the percentage match between a scenario period and a candidate period.
        /// The method compares two time periods and returns a percentage match based on overlap.
        /// It handles cases where periods partially overlap or where one period wraps around midnight.
        /// </summary>
        /// <param name="iSceStart">Scenario start time (hour, 0-23)</param>
        /// <param name="iSceEnd">Scenario end time (hour, 0-23)</param>
        /// <param name="iCandidateStrt">Candidate start time (hour, 0-23)</param>
        /// <param name="iCandidateEnd">Candidate end time (hour, 0-23)</param>
        /// <param name="dCndidtDur">Candidate duration in hours</param>
        /// <returns>Percentage match expressed as value relative to 100</returns>
        private double GetMatchPrcntge(int iSceStart, int iSceEnd, int iCandidateStrt, int iCandidateEnd, double dCndidtDur)
        {
            double dMatchPrcnt = 0;
            // Day 6..11 gives a base duration of 5. After OptmizeDefaultPeriods the window may be
            // narrower.
            double dBaseDur = iSceEnd - iSceStart;

            // CASE 1: Candidate period is fully contained within the scenario period
            if ((iCandidateStrt >= iSceStart && iCandidateStrt <= iSceEnd) &&
                (iCandidateEnd >= iSceStart && iCandidateEnd <= iSceEnd))
            {
                dMatchPrcnt = 1;
            }
            // CASE 2: One-hour candidate whose following hour falls within the scenario period
            else if (dCndidtDur == 1 &&
                ((iCandidateStrt + 1) % 24 >= iSceStart && (iCandidateStrt + 1) % 24 <= iSceEnd))
            {
                // Case 1 is tested first, so a one-hour candidate fully inside the window still
                // scores 100. Example: candidate 5..6 with duration 1 against Day 6..11 gives
                // 5+1=6, inside the window, so 70.
                dMatchPrcnt = INVALID_AT_HM;
            }
            // CASE 3: Candidate start is within scenario, but candidate end extends beyond
            else if (iCandidateStrt >= iSceStart && iCandidateStrt <= iSceEnd)
            {
                // Account for midnight wrap-around in the end time
                iCandidateEnd = iCandidateStrt > iCandidateEnd ? iCandidateEnd + 24 : iCandidateEnd;
                // Example: Day 6..11 with candidate 9..14 gives 1-(14-11)/5 = 0.4, so 40. A
                // wrapping candidate 22..2 against 18..23 becomes 22..26, giving 1-(26-23)/5 =
                // 0.4.
                dMatchPrcnt = 1 - ((iCandidateEnd - iSceEnd) / dBaseDur);
            }
            // CASE 4: Candidate end is within scenario, but candidate start extends before
            else if (iCandidateEnd >= iSceStart && iCandidateEnd <= iSceEnd)
            {
                // Account for midnight wrap-around in the start time
                iSceStart = iCandidateStrt > iCandidateEnd ? iSceStart + 24 : iSceStart;
                // Example: Noon 12..17 with candidate 10..14 gives 1-(12-10)/5 = 0.6. Wrapping
                // candidate 22..3 against Night 0..5 shifts the start to 24, giving 1-(24-22)/5 =
                // 0.6. The score goes negative when the outside part exceeds the base duration;
                // the caller keeps only scores above 0.
                dMatchPrcnt = 1 - ((iSceStart - iCandidateStrt) / dBaseDur);
            }

            // Convert from 0-1 scale to percentage
            return dMatchPrcnt * 100;
        }

        /// <summary>
        /// Optimizes default scenario periods based on at-home day counts.
        /// This method counts the days the user was at home during the time window and shifts
        /// the window boundaries until at least 70% of the days match or no better window is found.
        /// </summary>
        /// <param name="sCpId">Panel ID</param>
        /// <param name="iTtlDys">Total days count</param>
        /// <param name="iStrt">Scenario start time (modified by reference)</param>
        /// <param name="iEnd">Scenario end time (modified by reference)</param>
        private void OptmizeDefaultPeriods(string sCpId, int iTtlDys, ref int iStrt, ref int iEnd)
        {
            // Initialize with current bounds
            int iStartTime = iStrt;
            int iEndTime = iEnd;

            double dBestMatch = 0;
            bool bFound = false;

            // Iterate through time windows to find one with a high enough at-home probability
            do
            {
                // Count days when user was at home during this time window
                int iCntUsr = new UserPrsnceCls().CountDaysAtHome(sCpId, iStartTime, iEndTime);

                // Calculate match percentage: (availability probability) = (count / total days)
                dBestMatch = iCntUsr > 0 ? (double)iCntUsr / iTtlDys : 0;
                bFound = dBestMatch >= INVALID_AT_HM;

                if (dBestMatch < INVALID_AT_HM)
                {
                    // Try adjusting bounds to find better match
                    int iCntUsrInc = new UserPrsnceCls().CountDaysAtHome(sCpId, (iStartTime + 1) % 24, iEndTime);
                    int iCntUsrDec = new UserPrsnceCls().CountDaysAtHome(sCpId, iStartTime, iEndTime - 1 > 0 ? iEndTime - 1 : 23);

                    // Stop when neither adjustment keeps as many days
                    if (iCntUsrInc < iCntUsr && iCntUsrDec < iCntUsr)
                    {
                        bFound = true;
                        break;
                    }
                    else
                    {
                        // Move in direction of better match
                        if (iCntUsrInc > iCntUsrDec)
                        {
                            iStartTime = (iStartTime + 1) % 24;
                        }
                        else
                        {
                            iEndTime = iEndTime - 1 >= 0 ? iEndTime - 1 : 23;
                        }
                        // Compared against the original bounds, not the current ones. The loop
                        // ends once either edge reaches the other edge's starting value.
                        bFound = iStartTime == iEnd || iEndTime == iStrt;
                    }
                }
            } while (!bFound);

            // Update periods if improvement found
            if (dBestMatch >= INVALID_AT_HM)
            {
                iStrt = iStartTime;
                iEnd = iEndTime;
            }
        }
        /// <summary>
        /// Updates activity scenarios (time periods) for a single panel.
        /// 
        /// This method:
        /// 1. Gets a new scenario configuration set id
        /// 2. Initializes five default activity scenarios (Day, Noon, After noon, Night, scenario5) with 
        ///    predetermined time windows that span different periods of the day
        /// 3. Counts the daily patterns of the panel within the last 120 days
        /// 4. Optimizes scenario boundaries using OptmizeDefaultPeriods and assigns each inactivity period
        ///    to its best matching scenario
        /// 5. Persists the updated scenario time windows to the database
        /// </summary>
        /// <param name="sCpId">The ID of the panel to process.</param>
        /// <remarks>
        /// The method processes the following scenarios:
        /// - Day (6:00-11:00): Morning activity period
        /// - Noon (12:00-17:00): Afternoon activity period
        /// - After noon (18:00-23:00): Evening activity period
        /// - Night (0:00-5:00): Late-night/early-morning period
        /// - scenario5 (0:00-23:00): Default/full-day scenario covering all times
        /// </remarks>
        
        private void UpdateScnrio(string sCpId)
        {
            SqlDataReader oDr = null;
            SqlDatabase oDbWrite = null;
            SqlDatabase oDb = null;

            try
            {
                oDbWrite = new SqlDatabase();
                oDb = new SqlDatabase();
                //get a new configuration set id for the scenarios
                int iconfigSetId = oDb.GetSequesnce("SqActvtScenario");

                //activity scenario id arrays + default period start and end times
                int[] iID = { 0, 0, 0, 0, 0 };
                int[] iPdStart = { SCE1_BASE_START, SCE2_BASE_START, SCE3_BASE_START, SCE4_BASE_START, SCE5_BASE_START };
                int[] iPdEnd = { SCE1_BASE_END, SCE2_BASE_END, SCE3_BASE_END, SCE4_BASE_END, SCE5_BASE_END };
                string[] sScn = { "Day", "Noon", "After noon", "Night", "scenario5" };

                double dMatch = 0;
                double dCurMatch;
                int iAtvScn;

                var dt = DateTime.Now;
                // Set the scenario monitoring base period to the last 120 days
                dt = dt.AddDays(HIST_WIND_SPAN * -1);
                var monitoringDt = DateTime.Now;
                // A non-numeric id throws here. The catch below logs it and only this panel is
                // skipped.
                long lCpId = long.Parse(sCpId);
                // Only AnalysisTypeId 2 rows are counted. The count is also the denominator of the
                // at-home ratio.
                var monitoringDays = oDb.GetId("[DailyPatternTbl]", "COUNT(*)", "[iCpId]=" + lCpId
                    + " AND [AnalysisTypeId]=2 AND [dDailyPatternDt]>='" + String.Format("{0:yyyy-MM-dd}", dt) + " 00:00:00.000'");

                logger.Info("UpdateScnrio", $"panelId: {sCpId}, configSetId :{iconfigSetId}, monitoringDays:{monitoringDays}, ");

                // Only proceed if there is monitoring data within the period
                if (monitoringDays > 0)
                {
                    //get the user cp inactivity periods
                    oDr = oDb.SelectData("DvPriodTbl INNER JOIN PeriodTbl ON DvPriodTbl.iPeriodId = PeriodTbl.iPeriodId",
                                "PeriodTbl.iIntrvlStart,PeriodTbl.iIntrvlEnd,PeriodTbl.iDurtn,DvPriodTbl.iDevTypeId,DvPriodTbl.iDvPriodId",
                                "DvPriodTbl.iCpId =" + lCpId + " AND DvPriodTbl.iStateId=0"
                                ,"");

                    // Scenario rows are created lazily on the first period. A panel with no
                    // state-0 periods gets no scenario rows, and the window update below is
                    // skipped.
                    bool bFirst = true;
                    // Process each inactivity period and assign it to the best matching scenario
                    if (oDr != null)
                    {
                        while (oDr.Read())
                        {
                            logger.Info("UpdateScnrio", $"UpdateScnrio for DvPriodTbl INNER JOIN PeriodTbl  panelId: {sCpId}");

                            // First period: Initialize all 5 scenarios in database and calculate optimized boundaries
                            if (bFirst == true)
                            {
                                // Create the five scenario records in ActvtScenarioTbl
                                for (int i = 0; i < MAX_SCENARIOS; i++)
                                {
                                    // Optimize the default boundaries for all scenarios but scenario5
                                    if (i < MAX_SCENARIOS - 1)
                                    {
                                        // Array elements are passed by ref, so the optimized
                                        // bounds replace the defaults in place. scenario5 keeps
                                        // 0..23.
                                        OptmizeDefaultPeriods(sCpId, monitoringDays, ref iPdStart[i], ref iPdEnd[i]);
                                    }
                                    // Insert scenario into database with configuration set and identifier
                                    iID[i] = oDbWrite.Insert(
                                        "[ActvtScenarioTbl]", "[iScenCnfigSetId],[iScenCnfigId],[Text]",
                                        iconfigSetId + "," + (i + 1) + ",'" + sScn[i] + "'", ""
                                    );
                                }
                                bFirst = false;
                            }

                            logger.Info("UpdateScnrio", $"actvtScenario Ids: {string.Join(",", iID)}");

                            // Find the best matching scenario for this inactivity period
                            dMatch = 0;
                            iAtvScn = 0;
                            for (int i = 0; i < MAX_SCENARIOS - 1; i++)
                            {
                                // GetInt16 requires smallint columns; any other type throws and
                                // aborts the whole panel.
                                dCurMatch = GetMatchPrcntge(iPdStart[i], iPdEnd[i], oDr.GetInt16(0), oDr.GetInt16(1), oDr.GetInt16(2));
                                if (dMatch < dCurMatch)
                                {
                                    dMatch = dCurMatch;
                                    iAtvScn = i;
                                }
                            }

                            // If match is below minimum threshold (50%), assign to scenario5 (fallback)
                            iAtvScn = dMatch < MIN_PCNTG_VL ? MAX_SCENARIOS - 1 : iAtvScn;

                            // Update the DvPriodTbl with the selected scenario ID
                            oDbWrite.UpdateTbl("[DvPriodTbl]", "[iActvtScenarioId]=" + iID[iAtvScn].ToString(),
                                "[iDvPriodId]=" + oDr.GetInt32(4));

                            logger.Info("UpdateScnrio", $"Update DvPriodTbl  iActvtScenarioId: {iID[iAtvScn]},  iDvPriodId:{oDr.GetInt32(4).ToString()}");
                        }
                        oDr.Close();
                    }
                    // oDbWrite is done here. The window updates below use oDb, whose reader is
                    // already closed.
                    if (oDbWrite != null) oDbWrite.DbClose();

                    // Update scenario time windows in database with the assigned periods
                    if (bFirst == false)
                    {
                        // For each scenario, derive the start and end times from its assigned periods
                        for (int i = 0; i < MAX_SCENARIOS; i++)
                        {
                            if (i < MAX_SCENARIOS - 1)  //exclude scenario5, which is the default scenario
                            {
                                // Find the earliest start time among midnight-spanning periods
                                string sMxStrt = oDb.GetItem("DvPriodTbl INNER JOIN PeriodTbl ON DvPriodTbl.iPeriodId = PeriodTbl.iPeriodId", "MIN(PeriodTbl.iIntrvlStart)",
                                    "DvPriodTbl.iActvtScenarioId=" + iID[i].ToString() + " AND ( PeriodTbl.iIntrvlStart > PeriodTbl.iIntrvlEnd )");
                                // Find the earliest start time among all periods
                                string sMnStrt = oDb.GetItem("DvPriodTbl INNER JOIN PeriodTbl ON DvPriodTbl.iPeriodId = PeriodTbl.iPeriodId", "MIN(PeriodTbl.iIntrvlStart)",
                                    "DvPriodTbl.iActvtScenarioId=" + iID[i].ToString());

                                // Select the start time: prefer midnight-spanning periods, fallback to earliest start
                                iPdStart[i] = sMxStrt != "" && (int.Parse(sMxStrt) > int.Parse(sMnStrt))
                                    && int.Parse(sMnStrt) < SCE2_BASE_START // the earliest start time is not after the base values
                                    && int.Parse(sMxStrt) >= SCE2_BASE_START // the latest start time is within the base range of the non-night scenarios.
                                    ? int.Parse(sMxStrt) : sMnStrt != ""
                                    ? int.Parse(sMnStrt) : iPdStart[i];

                                // Find the latest end time among midnight-spanning periods
                                sMxStrt = oDb.GetItem("DvPriodTbl INNER JOIN PeriodTbl ON DvPriodTbl.iPeriodId = PeriodTbl.iPeriodId", "MAX(PeriodTbl.iIntrvlEnd)",
                                    "DvPriodTbl.iActvtScenarioId=" + iID[i].ToString() + " AND ( PeriodTbl.iIntrvlStart > PeriodTbl.iIntrvlEnd )");
                                // Find the latest end time among all periods
                                sMnStrt = oDb.GetItem("DvPriodTbl INNER JOIN PeriodTbl ON DvPriodTbl.iPeriodId = PeriodTbl.iPeriodId", "MAX(PeriodTbl.iIntrvlEnd)",
                                    "DvPriodTbl.iActvtScenarioId=" + iID[i].ToString());

                                // Select the end time: the latest end of all periods when consistent, else the midnight-spanning one
                                iPdEnd[i] = sMxStrt != "" && (int.Parse(sMxStrt) <= int.Parse(sMnStrt))
                                    &&  //the end time is either within the base values of the night scenario, or the start time of the next scenario

                                    (int.Parse(sMnStrt) <= SCE2_BASE_START || int.Parse(sMxStrt) > SCE2_BASE_START) ?
                                    int.Parse(sMnStrt) : sMxStrt != "" ?
                                    int.Parse(sMxStrt) : sMnStrt != "" ?
                                    int.Parse(sMnStrt) : iPdEnd[i];
                            }

                            // Persist the updated scenario time window to database
                            // Format: HH:00:00 for start; for end, add 1 hour if not 23 (to represent range), else 23:59:59
                            oDb.UpdateTbl("[ActvtScenarioTbl]", "[StartTime]='" + iPdStart[i].ToString("00") + ":00:00'"
                                + ",[EndTime]='" + (iPdEnd[i] == 23 ? iPdEnd[i] : iPdEnd[i] + 1).ToString("00") + (iPdEnd[i] == 23 ? ":59:59" : ":00:00") + "'",
                                "[iActvtScenarioId]=" + iID[i].ToString());
                        }
                    }
                }
                if (oDb != null) oDb.DbClose();
            }
            catch (Exception ex)
            {
                // Any failure ends only this panel. Rows already inserted or updated stay.
                logger.Error(ex, "UpdateScnrio");
                if (oDr != null) oDr.Close();
                if (oDbWrite != null) oDbWrite.DbClose();
                if (oDb != null) oDb.DbClose();
            }
        }
        /// <summary>
        /// Batch updates scenarios for a list of panels.
        /// Iterates through each panel ID in the provided array and calls UpdateScnrio for processing.
        /// </summary>
        /// <param name="sCpInRange">Array of panel IDs to process</param>
        /// <param name="iFromId">Starting ID for processing range (not used in this method)</param>
        /// <param name="iToId">Ending ID for processing range (not used in this method)</param>
        public override void Update(ref string[] sCpInRange, int iFromId, int iToId)
        {
            //update the scenario per cp
            logger.Info($"Update Scenario sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.Starting, null, "Update");
            // nSteps is a tenth of the count, so progress is logged about every 10%. Example: 250
            // panels give nSteps 25, logging 0% at j=0, 10% at j=25, up to 90%. With fewer than 10
            // panels nothing is logged. An empty array throws at the log line above.
            var nSteps = sCpInRange.Count() / 10;
            int j = 0;
            foreach (string sCp in sCpInRange)
            {
                if (nSteps > 0 &&  j % nSteps == 0)
                {
                    logger.InfoS("Update() Scenario " + (j * 10 / nSteps) + "% percents done", "Update");
                }
                UpdateScnrio(sCp);
                j++;
            }
            logger.Info($"Update Scenario sCpInRange[0]: {sCpInRange[0]} ; sCpInRange[n]: {sCpInRange[sCpInRange.Length - 1]}", true, MethodPhase.Ending, null, "Update");
        }
    }
}
