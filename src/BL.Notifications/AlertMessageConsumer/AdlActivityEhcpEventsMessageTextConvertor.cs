/*
 * Turns an alert message into a pipe-separated text: a fixed key string, sometimes followed by a
 * device label from the device label manager and by time values that each carry the "#{t}" prefix.
 * GetAdlActivityEhcpEventsMessageText reads the event kind from alertMsg.SpecificEvent.ehcpEvent,
 * finds a handler in a lazily built static dictionary and calls it with the alert and cpId. Most
 * handlers cast the specific event to an event interface and return an empty string when the cast
 * fails. An event kind with no entry also yields an empty string.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;

namespace BL.Notifications.AlertMessageConsumer
{
    class AdlActivityEhcpEventsMessageTextConvertor
    {
        #region Members

        /// <summary>
        /// Static, so one logger serves every instance.
        /// </summary>
        private static readonly Logger Logger = new Logger(typeof(AdlActivityEhcpEventsMessageTextConvertor), WeRLogicalUnit.AdlSupplementaryShared);
        /// <summary>
        /// Prefix put in front of every time field in the output, for example "#{t}13:45".
        /// </summary>
        private string timeLiteralFlag = "#{t}";
        /// <summary>
        /// Resolved from the IoC container each time an instance is constructed.
        /// </summary>
        private readonly IDeviceLabelManager _deviceLabelManager = IocManager.Instance.Resolve<IDeviceLabelManager>();

        #endregion Members

        #region Private Variables

        /// <summary>
        /// Guards the one-time build of the shared handler dictionary.
        /// </summary>
        private static object _locker = new object();

        #endregion Private Variables

        #region Private Properties

        /// <summary>
        /// Static and built once, then shared by all instances. It is never reassigned after it is
        /// first set.
        /// </summary>
        private static Dictionary<EHCP_EVENT, Func<IAlertMsg, int, string>> _activityEhcpEventsMessageTexttMapper;

        private Dictionary<EHCP_EVENT, Func<IAlertMsg, int, string>> AdlActivityEhcpEventsMessageTexttMapper
        {
            get
            {
                // Fast path: once the dictionary exists, reads skip the lock.
                if (_activityEhcpEventsMessageTexttMapper != null) return _activityEhcpEventsMessageTexttMapper;
                lock (_locker)
                {
                    // Checked again inside the lock, so two threads that both saw null do not each
                    // build a dictionary.
                    if (_activityEhcpEventsMessageTexttMapper == null)
                    {
                        // The entries are instance-method delegates, so they stay bound to the
                        // instance that first built the dictionary. Every later instance therefore
                        // runs the handlers, and uses the _deviceLabelManager, of that first
                        // instance. HOURS_REPORT_BONE is mapped, but its handler returns an empty
                        // string, so the caller sees the same result as for an unmapped event.
                        _activityEhcpEventsMessageTexttMapper = new Dictionary<EHCP_EVENT, Func<IAlertMsg, int, string>>()
                        {
                            { EHCP_EVENT.EXTREME_TEMPERATURE_HEAT_ALARM, GetAdlExtremeTemperatureHeatAlarm},
                            { EHCP_EVENT.EXTREME_TEMPERATURE_HEAT_RESTORE, GetAdlExtremeTemperatureHeatRestore},
                            { EHCP_EVENT.EXTREME_TEMPERATURE_COLD_ALARM, GetAdlExtremeTemperatureColdAlarm},
                            { EHCP_EVENT.EXTREME_TEMPERATURE_COLD_RESTORE, GetAdlExtremeTemperatureColdRestore},

                            { EHCP_EVENT.UNEXPECTED_ENTRY, GetUnexpectedEntry},



                            { EHCP_EVENT.LIMITED_SIGNAL_DURATION_OPENED, GetAdlLimitedSignalDurationOpened},
                            { EHCP_EVENT.LIMITED_SIGNAL_DURATION_OPENED_RETURN, GetAdlLimitedSignalDurationClosed},
                            { EHCP_EVENT.OUT_OF_HOME_ALERT, GetAdlOutOfHomeAlert},

                            { EHCP_EVENT.NO_PRESENCE, GetAdlNoPresence},
                            { EHCP_EVENT.LOW_NUMBER_OF_DETECTIONS, GetAdlLowNumberOfDetections},
                            { EHCP_EVENT.PRESENCE, GetAdlPresence},
                            { EHCP_EVENT.AWAKE_AND_WELL, GetAdlAwakeAndWell},

                            {EHCP_EVENT.EXCESSIVE_NUMBER_OF_DETECTIONS,GetAdlExcessiveNumberOfDetections },
                            { EHCP_EVENT.NO_PERIOD_OF_SUSTAINED_ACTIVITY,GetAdlNoPeriodOfSustainedActivity },
                            { EHCP_EVENT.LOW_NUMBER_OF_PERIODS_OF_SUSTAINED_ACTIVITY,GetAdlLowNumberOfPeriodsOfSustainedActivity },
                            { EHCP_EVENT.SHORT_TOTAL_SUSTAINED_ACTIVITY_DURATION,GetAdlShortTotalDurationsOfSustainedActivity },
                            { EHCP_EVENT.SHORT_DURATION_FROM_FIRST_TO_LAST,GetAdlShortDurationFromFirstDetectionToLast },
                            { EHCP_EVENT.WANDERING,GetAdlWandering },
                            { EHCP_EVENT.UNEXPECTED_PRECENCE, GetAdlUnexpectedPresence},
                            { EHCP_EVENT.HIGH_NUMBER_OF_PERIODS_OF_SUSTAINED_ACTIVITY,GetAdlHighNumberOfPeriodsOfSustainedActivity },
                            { EHCP_EVENT.LONG_TOTAL_SUSTAINED_ACTIVITY_DURATION,GetAdlLongTotalDurationsOfSustainedActivity },
                            { EHCP_EVENT.EXTREME_LOW_ACTIVITY,GetAdlExtremeLowActivity },

                            { EHCP_EVENT.HOURS_REPORT_BONE, GetAdlActivityAlert},
                        };
                    }
                    return _activityEhcpEventsMessageTexttMapper;
                }
            }
        }

        #endregion Private Properties


        public string GetAdlActivityEhcpEventsMessageText(IAlertMsg alertMsg, int cpId)
        {
            // Reads alertMsg.SpecificEvent before any check, so a null alertMsg or SpecificEvent
            // throws NullReferenceException here.
            Logger.Info(string.Format("GetAdlActivityEhcpEventsMessageText ehcpEventRulesAlert.RuleType = {0}", alertMsg.SpecificEvent.ehcpEvent));

            // An unknown event kind returns an empty string instead of letting the indexer throw
            // KeyNotFoundException.
            if (!AdlActivityEhcpEventsMessageTexttMapper.ContainsKey(alertMsg.SpecificEvent.ehcpEvent))
                return string.Empty;

            // The handler's string is returned unchanged, and it can itself be empty.
            return AdlActivityEhcpEventsMessageTexttMapper[alertMsg.SpecificEvent.ehcpEvent](alertMsg, cpId);
        }


        /// <summary>
        /// Mapped for HOURS_REPORT_BONE. It ignores its inputs and returns an empty string.
        /// </summary>
        public string GetAdlActivityAlert(IAlertMsg alertMsg, int cpId)
        {
            return string.Empty;
        }

        public string GetAdlExtremeLowActivity(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;
            if (ehcpRuleAlert == null)
                return string.Empty;

            string time = timeLiteralFlag + alertMsg.PanelTime.AddMinutes(-1 * Convert.ToDouble(ehcpRuleAlert.ActualValue)).ToString("HH:mm");

            // Result shape: "E_ALERT_TYPE_EXTREME_LOWACTIVITY|#{t}13:45", with no device label.
            return "E_ALERT_TYPE_EXTREME_LOWACTIVITY" + "|" + time;
        }

        public string GetAdlLongTotalDurationsOfSustainedActivity(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            // Shape: key|label|#{t}start|#{t}end. The period times are appended in their own
            // string form, not formatted as HH:mm the way the PanelTime-derived times are.
            string locationTag = "E_ALERT_TYPE_LONG_TOTAL_SUSTAINED_ACTIVITY_DURATION" + "|" + deviceLabel + "|" +
                timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime + "|" + timeLiteralFlag + ehcpRuleAlert.ActivityPeriodEndTime;

            return locationTag;
        }

        public string GetAdlHighNumberOfPeriodsOfSustainedActivity(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;
            if (ehcpRuleAlert == null)
                return string.Empty;

            // The label lookup runs only after the cast succeeds, so a mismatched event does not
            // reach the label manager.
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            string time = timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime;

            // This handler is mapped from HIGH_NUMBER_OF_PERIODS_OF_SUSTAINED_ACTIVITY but emits
            // this key. Only the start time is included.
            return "E_ALERT_TYPE_EXCESSIVE_NUMBER_OF_PERIODS_OF_SUSTAINED_ACTIVITY" + "|" + deviceLabel + "|" + time;
        }

        public string GetAdlUnexpectedPresence(IAlertMsg alertMsg, int cpId)
        {
            // Only checks the event type. No field of the rule alert is read, and the output is
            // key|label with no time.
            if (!(alertMsg.SpecificEvent is IEHCP_EVENT_RULES_ALERT))
                return string.Empty;

            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            return "E_ALERT_TYPE_POSA_ALERT" + "|" + deviceLabel;
        }

        public string GetAdlWandering(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;

            // Same derivation as the extreme low activity text. Example: PanelTime 03:10 and
            // ActualValue 70 give "E_ALERT_TYPE_WANDERING|#{t}02:00".
            string time = timeLiteralFlag + alertMsg.PanelTime.AddMinutes(-1 * Convert.ToDouble(ehcpRuleAlert.ActualValue)).ToString("HH:mm");
            return "E_ALERT_TYPE_WANDERING" + "|" + time;
        }


        public string GetAdlShortDurationFromFirstDetectionToLast(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;

            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            // Carries both the period start time and the end time, each with the time prefix.
            return "E_ALERT_TYPE_SHORT_DURATION_FROM_FIRST_TO_LAST" + "|" + deviceLabel + "|" + timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime + "|" + timeLiteralFlag +
                ehcpRuleAlert.ActivityPeriodEndTime;
        }

        public string GetAdlShortTotalDurationsOfSustainedActivity(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            // Same key|label|start|end layout as the long-duration text, but with its own key.
            return "E_ALERT_TYPE_SHORT_TOTAL_SUSTAINED_ACTIVITY_DURATION" + "|" + deviceLabel + "|" + timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime + "|" +
         timeLiteralFlag + ehcpRuleAlert.ActivityPeriodEndTime;
        }

        public string GetAdlLowNumberOfPeriodsOfSustainedActivity(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);
            // Only the period start time is carried; the end time is not used.
            var time = timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime;

            return "E_ALERT_TYPE_LOWNUMPOSA" + "|" + deviceLabel + "|" + time;
        }

        public string GetAdlNoPeriodOfSustainedActivity(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);
            var time = timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime;

            // Layout is key|label|#{t}start, the same as the low-number handler, which differs
            // only in its key.
            return "E_ALERT_TYPE_NOPOSA" + "|" + deviceLabel + "|" + time;
        }

        public string GetAdlExcessiveNumberOfDetections(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;

            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);
            // The detection-count handlers send the period start as their only time field.
            var time = timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime;

            return "E_ALERT_TYPE_EXCESSIVE_NUMBER_OF_DETECTIONS" + "|" + deviceLabel + "|" + time;
        }

        public string GetAdlPresence(IAlertMsg alertMsg, int cpId)
        {
            // Constant key: no type check, no label and no time, so any SpecificEvent gives the
            // same text.
            return "E_ALERT_TYPE_PRESENCE";
        }

        public string GetAdlAwakeAndWell(IAlertMsg alertMsg, int cpId)
        {
            // Constant key, handled the same way as presence.
            return "E_ALERT_TYPE_AwakeAndWell";
        }

        public string GetAdlNoPresence(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;

            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);
            var time = timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime;

            // Example: label "Hall" and start "08:00" give
            // "E_ALERT_TYPE_NOPRESENCE|Hall|#{t}08:00", assuming the start renders that way.
            return "E_ALERT_TYPE_NOPRESENCE" + "|" + deviceLabel + "|" + time;
        }

        public string GetAdlLowNumberOfDetections(IAlertMsg alertMsg, int cpId)
        {
            var ehcpRuleAlert = alertMsg.SpecificEvent as IEHCP_EVENT_RULES_ALERT;

            if (ehcpRuleAlert == null)
                return string.Empty;
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);
            var time = timeLiteralFlag + ehcpRuleAlert.ActivityPeriodStartTime;

            // Same layout as no presence, with a different key.
            return "E_ALERT_TYPE_LOW_NUMBER_OF_DETECTIONS" + "|" + deviceLabel + "|" + time;
        }

        public string GetAdlOutOfHomeAlert(IAlertMsg alertMsg, int cpId)
        {
            // Uses the out-of-home event interface, not the rule alert, so a rule alert with this
            // event kind gives an empty string.
            var ehcpOutOfHomeAlert = alertMsg.SpecificEvent as IEHCP_EVENT_OUT_OF_HOME_ALERT;

            if (ehcpOutOfHomeAlert == null)
                return string.Empty;

            string time = timeLiteralFlag + alertMsg.PanelTime.AddMinutes(-1 * ehcpOutOfHomeAlert.timeSinceMonitoredUserleftHomeMinutes).ToString("HH:mm");
            return "E_ALERT_TYPE_CHECKOUT_V2" + "|" + time;
        }

        public string GetAdlLimitedSignalDurationOpened(IAlertMsg alertMsg, int cpId)
        {
            var ehcpSignalDurationExceeded = alertMsg.SpecificEvent as IEHCP_EVENT_SIGNAL_DURATION_LIMITATION_EXCEEDED;

            if (ehcpSignalDurationExceeded == null)
                return string.Empty;

            // durationMinutes is used twice, to back-date the start time and as a count. Example:
            // PanelTime 10:00 and 90 give "#{t}08:30".
            string time = timeLiteralFlag + alertMsg.PanelTime.AddMinutes(-1 * Convert.ToDouble(ehcpSignalDurationExceeded.durationMinutes)).ToString("HH:mm");
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            int durationMinutes = ehcpSignalDurationExceeded.durationMinutes;
            // Example result: "E_ALERT_TYPE_LMTED_DURATION_OPENED_V3|Door|#{t}08:30|90", where the
            // last field is the raw minute count.
            return "E_ALERT_TYPE_LMTED_DURATION_OPENED_V3" + "|" + deviceLabel + "|" + time + "|" + durationMinutes.ToString();
        }

        public string GetAdlLimitedSignalDurationClosed(IAlertMsg alertMsg, int cpId)
        {
            var ehcpSignalDurationExceeded = alertMsg.SpecificEvent as IEHCP_EVENT_SIGNAL_DURATION_LIMITATION_EXCEEDED;
            if (ehcpSignalDurationExceeded == null)
                return string.Empty;

            // Back-dates by durationMinutes in the same way as the opened handler, but the output
            // has no minute count.
            string time = timeLiteralFlag + alertMsg.PanelTime.AddMinutes(-1 * Convert.ToDouble(ehcpSignalDurationExceeded.durationMinutes)).ToString("HH:mm");
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            return "E_ALERT_TYPE_LMTED_DURATION_CLOSED" + "|" + deviceLabel + "|" + time;
        }

        /// <summary>
        /// The four temperature handlers do no event-type check. Any SpecificEvent mapped to them
        /// gets a key|label text, and the label lookup always runs.
        /// </summary>
        private string GetAdlExtremeTemperatureHeatAlarm(IAlertMsg alertMsg, int cpId)
        {
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            return "E_ALERT_TYPE_EXTREME_TEMPERATURE_HEAT_ALARM" + "|" + deviceLabel;
        }

        private string GetAdlExtremeTemperatureHeatRestore(IAlertMsg alertMsg, int cpId)
        {
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            return "E_ALERT_TYPE_EXTREME_TEMPERATURE_HEAT_RESTORE" + "|" + deviceLabel;
        }

        private string GetAdlExtremeTemperatureColdAlarm(IAlertMsg alertMsg, int cpId)
        {
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            return "E_ALERT_TYPE_EXTREME_TEMPERATURE_COLD_ALARM" + "|" + deviceLabel;
        }

        private string GetAdlExtremeTemperatureColdRestore(IAlertMsg alertMsg, int cpId)
        {
            string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

            return "E_ALERT_TYPE_EXTREME_TEMPERATURE_COLD_RESTORE" + "|" + deviceLabel;
        }

        /// <summary>
        /// Mapped from UNEXPECTED_ENTRY. It emits the ENTRYEXIT key with the label, but only when
        /// the event is a rule alert.
        /// </summary>
        private string GetUnexpectedEntry(IAlertMsg alertMsg, int cpId)
        {
            // Same check as the unexpected presence handler, written with the branches the other
            // way round. Failure still returns an empty string.
            if (alertMsg.SpecificEvent is IEHCP_EVENT_RULES_ALERT)
            {
                string deviceLabel = _deviceLabelManager.GetDeviceLabel(alertMsg, cpId);

                return "E_ALERT_TYPE_UNEXPECTED_ENTRYEXIT" + "|" + deviceLabel;
            }
            else
                return string.Empty;
        }
    }
}
