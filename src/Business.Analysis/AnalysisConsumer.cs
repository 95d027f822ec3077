/*
 * Handles analyzer messages from a service broker, where each payload carries a process id, a
 * panel id range, an activity id range and a task id. HandleMessage first works out the panel ids
 * for the process. It uses the panel range alone, the panel range plus the activity range, or the
 * fixed list holding 1. It then turns the ids into strings and passes them to one or two Update
 * helpers, each of which builds a process object. Success returns Ok, and an exception is logged
 * and answered with Nack. Whether handling succeeds or fails, the task is then marked finished
 * through the panels data manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PostSharp.Aspects;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Consumer;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using BL.Analysis.ProcessTypes;

namespace Business.Analysis
{
    public class AnalysisConsumer : IServiceBrokerMessageConsumerBl<IAnalyzerPanelGroupsServerMessagePayload>
    {
        private readonly IPanelsDataManagerAdl _panelsDataManagerAdl;
        private readonly Logger _logger = new Logger(typeof(AnalysisConsumer), WeRLogicalUnit.Analysis);
        private ServiceBrokerMessageConverter<IAnalyzerPanelGroupsServerMessagePayload> _messagePayloadConverter;

        /// <summary>
        /// The panels data manager is the only dependency, used both to look up panel ids and to
        /// record that a job finished.
        /// </summary>
        public AnalysisConsumer(
           IPanelsDataManagerAdl panelsDataManagerAdl)
        {
            _panelsDataManagerAdl = panelsDataManagerAdl;
        }

        /// <summary>
        /// Untyped entry point: it converts the payload to the analyzer payload and hands it to the
        /// typed overload, so both paths share the same dispatch, response and job-finished step.
        /// </summary>
        public MessageConsumerResponse HandleMessage(IServerMessagePayload message)
        {
            return HandleMessage(
                MessagePayloadConverter.GetMessage(message));
        }

        public MessageConsumerResponse HandleMessage(IAnalyzerPanelGroupsServerMessagePayload message)
        {
            _logger.InfoMethodEntrance("AnalysisConsumer.HandleMessage",
                 $"Analyzer Handle Message : {message.ProcessId} / {message.StartActivityId}-{message.EndActivityId} / {message.StartPanelId}-{message.EndPanelId} / {message.TaskId}");

            // Stays null when no case below matches the process id, and the update dispatch is
            // then skipped while the message still ends Ok.
            List<int>? panels = null;

            try
            {
                // Picks how panel ids are fetched. For example, process 2 with panels 100-200 and
                // activities 5000-6000 queries by both ranges, while process 27 with the same
                // message queries by panels 100-200 only.
                switch (message.ProcessId)
                {
                    case 3:
                    case 27:
                    case 31:
                    case 32:
                    case 33:
                    case 34:
                    case 37:
                    case 38:

                        panels = _panelsDataManagerAdl.GetPanelIdsList(message.StartPanelId, message.EndPanelId).ToList();

                        _logger.Info("AnalysisConsumer.HandleMessage- Get Panels", $"GetPanelIdsList - got {panels.Count()}; Values: {string.Join(",", panels.Select(o => o.ToString()))}");


                        break;
                    case 1:
                    case 2:
                    case 29:
                    case 30:
                        panels = _panelsDataManagerAdl.GetPanelIdsListByActivitiesRange(message.StartPanelId, message.EndPanelId, message.StartActivityId, message.EndActivityId).ToList();
                        _logger.Info("AnalysisConsumer.HandleMessage- Get Panels", $"GetPanelIdsListByActivitiesRange - got {panels.Count()}; Values: {string.Join(",", panels.Select(o => o.ToString()))}");
                        break;
                    // Process 35 ignores the message ranges and works on the single panel id 1.
                    case 35:
                        panels = new[] { 1 }.ToList();
                        _logger.Info("AnalysisConsumer.HandleMessage- Get Panels", "just 1 panel");
                        break;
                }

                // A null or empty list skips every update, including those for 37 and 38 whose
                // helpers take no panel list; the job is still marked finished in the finally
                // block.
                if (panels != null && panels.Any())
                {

                    // The Update methods take string arrays by ref, so the ids are converted once
                    // here and the same array goes to the helper or helpers of the case.
                    string[] sPanelList = panels.Select(o => o.ToString()).ToArray();
                    switch (message.ProcessId)
                    {
                        case 2:
                            UpdateRtAnalysisParam(sPanelList, message.StartActivityId, message.EndActivityId);
                            break;
                        case 1:
                            UpdateAnalysisUserPresence(sPanelList, message.StartActivityId, message.EndActivityId);
                            break;
                        case 3:
                            UpdateAnalysisRealTimeConfig(sPanelList, message.StartActivityId, message.EndActivityId);
                            break;
                        case 27:
                            UpdateAnalysisDailyAnalysis(sPanelList);
                            break;
                        case 29:
                            UpdateAnalysisDailyPattern(sPanelList, message.StartActivityId, message.EndActivityId);
                            break;
                        // Process 30 runs two updates in order on the same array; if the histogram
                        // update throws, the scenario update does not run and the message is
                        // answered with Nack.
                        case 30:
                            UpdateAnalysisHistogram(sPanelList, message.StartActivityId, message.EndActivityId);
                            UpdateAnalysisOptimizeScenarios(sPanelList, message.StartActivityId, message.EndActivityId);
                            break;
                        case 32:
                            UpdateAnalysisLowActivity(sPanelList);
                            break;
                        case 33:
                            UpdateAnalysisPossibleFall(sPanelList);
                            break;
                        case 34:
                            UpdateAnalysisPushConfigCalculations(sPanelList);
                            break;
                        case 35:
                            UpdateAnalysisActivityLogicTreshholds(sPanelList);
                            break;
                        case 37:
                            UpdateAnalysisSysFaultOverride();
                            break;
                        case 38:
                            UpdateAnalysisCnfigDataOverride();
                            break;
                    }
                }

                return MessageConsumerResponse.CreateOk();
            }
            catch (Exception ex)
            {
                // Only the panel range is logged with the exception, and the Nack response reports
                // the failure back to the broker caller.
                _logger.Error(ex, "AnalysisConsumer.HandleMessage", "message.StartPanelId, message.EndPanelId", message.StartPanelId, message.EndPanelId);
                return MessageConsumerResponse.Nack();
            }
            finally
            {
                // Runs after both the Ok and the Nack return, so the job for this process id and
                // task id is marked finished even when handling failed or the process id matched
                // no case.
                _panelsDataManagerAdl.UpdatePanelActivityProcessJobFinished(message.ProcessId, message.TaskId);
                _logger.InfoMethodExit("AnalysisConsumer.HandleMessage", $"Analyzer Handle Message : {message.ProcessId} / {message.StartActivityId}-{message.EndActivityId} / {message.StartPanelId}-{message.EndPanelId} / {message.TaskId}");
            }
        }


        /// <summary>
        /// Uses ?? to create the converter on first access and returns the same instance on later
        /// calls.
        /// </summary>
        public ServiceBrokerMessageConverter<IAnalyzerPanelGroupsServerMessagePayload> MessagePayloadConverter => _messagePayloadConverter ?? (_messagePayloadConverter = new ServiceBrokerMessageConverter<IAnalyzerPanelGroupsServerMessagePayload>());

        /// <summary>
        /// Each helper below builds a new process object on every call, so this class keeps no
        /// analysis state between messages.
        /// </summary>
        private void UpdateRtAnalysisParam(string[] panelList, int minActivityId, int maxActivityId)
        {
            var aSet = new ActvtClusterCls();
            // panelList is passed by ref, so Update may replace this helper's local array, but
            // such a replacement does not reach the caller's sPanelList.
            aSet.Update(ref panelList, minActivityId, maxActivityId);
        }

        private void UpdateAnalysisUserPresence(string[] panelList, int minActivityId, int maxActivityId)
        {
            new UserPrsnceCls(minActivityId, maxActivityId).Update(ref panelList);
        }

        private void UpdateAnalysisRealTimeConfig(string[] panelList, int minActivityId, int maxActivityId)
        {
            // MovmntLvlCls receives only the upper activity bound.
            new MovmntLvlCls(maxActivityId).Update(ref panelList);
        }

        private void UpdateAnalysisDailyAnalysis(string[] panelList)
        {
            DlyAnlsisCls dlyASet = new DlyAnlsisCls();
            dlyASet.Update(ref panelList);
        }

        private void UpdateAnalysisDailyPattern(string[] panelList, int minActivityId, int maxActivityId)
        {
            var actSet = new DailyPatternCls();
            actSet.Update(ref panelList, minActivityId, maxActivityId);
        }
        private void UpdateAnalysisHistogram(string[] panelList, int minActivityId, int maxActivityId)
        {
            HistogramCls aSet = new HistogramCls(1);
            aSet.Update(ref panelList, minActivityId, maxActivityId);
        }
        private void UpdateAnalysisOptimizeScenarios(string[] panelList, int minActivityId, int maxActivityId)
        {
            var aSet = new ScenarioCls();
            aSet.Update(ref panelList, minActivityId, maxActivityId);
        }

        private void UpdateAnalysisLowActivity(string[] panelList)
        {
            var aSet = new LowActivityAnalyzer();
            aSet.Update(ref panelList);
        }

        private void UpdateAnalysisPossibleFall(string[] panelList)
        {
            var aSet = new PossibleFallCls();
            aSet.Update(ref panelList);
        }

        private void UpdateAnalysisPushConfigCalculations(string[] panelList)
        {
            var aSet = new PushCnfigCls();
            aSet.Update(ref panelList);
        }

        private void UpdateAnalysisActivityLogicTreshholds(string[] panelList)
        {
            var aSet = new ActvtLogicThCls();
            aSet.Update(ref panelList);
        }

        private void UpdateAnalysisSysFaultOverride()
        {
            var aSet = new SysFaultOverrideCls();
            aSet.Update();
        }

        private void UpdateAnalysisCnfigDataOverride()
        {
            // Unlike the other helpers, this one ignores the message and takes its work from a
            // process log named CnfigDataOverride. bNeedUpdate decides whether anything runs, and
            // the log supplies the list and both bounds.
            var procLog = new ActvtProcLogCls("CnfigDataOverride");
            _logger.Info("UpdateAnalysisCnfigDataOverride", $"Updating CnfigDataOverride");
            if (procLog.bNeedUpdate())
            {
                _logger.Info("UpdateAnalysisCnfigDataOverride", "sCpInRange:" + procLog.sCpInRange.Count().ToString());
                _logger.Info("UpdateAnalysisCnfigDataOverride", $"Update from: {procLog.iMaxLogId} To: {procLog.iMaxActvtId}");

                var aSet = new CnfigDataOverrideCls();
                // sCpInRange is passed by ref as a field of procLog, so any reference Update
                // assigns to it stays on procLog afterwards.
                aSet.Update(ref procLog.sCpInRange,
                            procLog.iMaxLogId,
                            procLog.iMaxActvtId,
                            true);
                // LogUpdate runs only after Update returns; if Update throws, this is skipped and
                // HandleMessage answers Nack.
                procLog.LogUpdate();
            }
        }

        /// <summary>
        /// Nothing to release; the data manager comes in through the constructor and is not
        /// disposed here.
        /// </summary>
        public void Dispose()
        {

        }

        public static string RegistrationName = "UpdateAnalysisService";
    }
}
