/*
 * Turns a user's alert preferences into the flat list of alert sub types they cover, and
 * summarises a patient's current alerts into one system status. AlertPreference records one
 * category and whether it is handled. LoadAlertPreference adds or updates those records, and
 * ToSubTypesList expands the handled categories into E_AlertType values. calcSystemStatus works
 * separately on a list of Alert objects: it sets flags in one pass and picks the final status by
 * priority afterwards. Both conversion methods log any exception and return a fallback (an empty
 * list or null) instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LORRITOR.Zeus.Core.Model;
using LORRITOR.Zeus.Core.Model.Enums;
using LORRITOR.Zeus.Core.Model.Monitoring;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Enums.Monitoring;
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Logging;

namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder: IMonitoringHanlder
    {
        private partial class AlertPreference
        {
            /// <summary>
            /// Category that this preference entry refers to; both helper methods match entries
            /// through the AlertType member, one entry per category being the intended shape of the
            /// list.
            /// </summary>
            private AlertTypes alertType;
            /// <summary>
            /// Whether the user handles this category; ToSubTypesList emits a category's sub types
            /// only when an entry for it has this flag set.
            /// </summary>
            private bool handled;
        }
        
        /// <summary>
        /// Get the list of corresponding alert sub types by alert type.
        /// </summary>
        /// <param name="AlertPreferences"></param>
        /// <returns></returns>
        private List<E_AlertType> ToSubTypesList(List<AlertPreference> AlertPreferences)
        {
            // Any failure in the body is logged and answered with an empty list. This includes a
            // null preference list (LINQ Any throws on a null source) and a null element (reading
            // AlertType on it throws).
            try
            {
                // The result is not distinct. For example, HEATFLOW comes from both the HeatFlow
                // and Peripherals blocks, and ExcessiveActivityAlarm can appear up to four times
                // from LowActivity, Presence, Activity and ExcessiveActivity. Only the two
                // explicit Any checks below skip an existing value. Output order follows the order
                // of these blocks, not the order of the preferences.
                List<E_AlertType> subTyps = new List<E_AlertType>();

                // Outputs alerts related to the Device Unplugged situation.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Disk && o.Handled))
                { subTyps.Add(E_AlertType.NORMAL_POWER_OFF); subTyps.Add(E_AlertType.DISK); subTyps.Add(E_AlertType.INVERTER); subTyps.Add(E_AlertType.VALVE_3WAY_NOT_CLOSE); subTyps.Add(E_AlertType.VALVE_3WAY_NOT_OPEN); subTyps.Add(E_AlertType.VALVE_3WAY_FAILED); subTyps.Add(E_AlertType.DIFFUSE_AND_GO_SWITCH_FEEDBACK); }

                // Outputs alerts related to Temperature.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Temprature && o.Handled))
                { subTyps.Add(E_AlertType.TEMPERATURE_GRAPH); subTyps.Add(E_AlertType.TEMPERATURE_BELOW_LIMIT); if (!subTyps.Any(alertSubType => alertSubType == E_AlertType.TEMPERATURE_PT100_FAILED)) { subTyps.Add(E_AlertType.TEMPERATURE_PT100_FAILED); } }

                // Outputs alerts related to Biofeedback.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Biofeedback && o.Handled))
                { subTyps.Add(E_AlertType.BIOFEEDBACK); subTyps.Add(E_AlertType.BIOFEEDBACK_OUT_OF_RANGE); subTyps.Add(E_AlertType.BIOFEEDBACK_ON_LABEL); }

                // Outputs alerts related to Muscle.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Muscle && o.Handled))
                { subTyps.Add(E_AlertType.MUSCLE); subTyps.Add(E_AlertType.MUSCLE_SLEEP_MODE); }

                // Outputs alerts related to HeatFlow.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.HeatFlow && o.Handled))
                { subTyps.Add(E_AlertType.HEATFLOW); subTyps.Add(E_AlertType.HEATFLOW_OUT_OF_RANGE); subTyps.Add(E_AlertType.HEATFLOW_LABEL); }

                // Outputs alerts related to Airline problem.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.AirLinePressure && o.Handled))
                { subTyps.Add(E_AlertType.PRESSURE_ALERT_DISSCONECTION); subTyps.Add(E_AlertType.PRESSURE_ALERT_CONNECTTION); }

                // Outputs alerts related to Massage.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.MSB && o.Handled))
                { subTyps.Add(E_AlertType.MASSAGE_ENABLED); subTyps.Add(E_AlertType.MASSAGE_DISABLED); }

                // Outputs alerts related to WaterPump.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.WaterPump && o.Handled))
                { subTyps.Add(E_AlertType.WATER_PUMP_STARTED); subTyps.Add(E_AlertType.WATER_PUMP_STOPPED); }

                // Outputs alerts related to Water Valve.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.WaterValve && o.Handled))
                { subTyps.Add(E_AlertType.WATER_VALVE_OPEN); subTyps.Add(E_AlertType.WATER_VALVE_CLOSE); }

                // Outputs alerts related to Peripherals.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Peripherals && o.Handled))
                {
                    // Peripherals is the widest category. Several values are added twice within it
                    // (CONNECTION_PRESSURE_DISSCONNECT, PUMP_COMP_VALVE, WATER_DECOMPRESSING_PUMP,
                    // COLD_BOX, HOT_BOX, HIGH_VOLTAGE, LEDS). It also repeats values owned by the
                    // Disk, Power and KeyPad blocks, such as DISK, NORMAL_POWER_OFF, POWER_SUPPLY
                    // and KEYPAD.
                    subTyps.Add(E_AlertType.LEDS); subTyps.Add(E_AlertType.THERASLEEVES); subTyps.Add(E_AlertType.HEATFLOW); subTyps.Add(E_AlertType.WATER_DECOMPRESSING_PUMP); subTyps.Add(E_AlertType.LEG_VACUUM); subTyps.Add(E_AlertType.COLD_BOX); subTyps.Add(E_AlertType.HOT_BOX); subTyps.Add(E_AlertType.VAYU); subTyps.Add(E_AlertType.CENTRAL_AIR); subTyps.Add(E_AlertType.HIGH_VOLTAGE); subTyps.Add(E_AlertType.CONNECTION_PRESSURE_DISSCONNECT); subTyps.Add(E_AlertType.PIPE_LOCK_UNLOCKED); subTyps.Add(E_AlertType.PIPE_LOCK_LOCKED); subTyps.Add(E_AlertType.SYSTEM_PRESSURE); subTyps.Add(E_AlertType.PUMP_COMP_VALVE); subTyps.Add(E_AlertType.POWER_SWITCH_STATUS);
                    subTyps.Add(E_AlertType.POWER_SUPPLY); subTyps.Add(E_AlertType.CONNECTION_PRESSURE_DISSCONNECT); subTyps.Add(E_AlertType.PUMP_COMP_VALVE); subTyps.Add(E_AlertType.WATER_DECOMPRESSING_PUMP); subTyps.Add(E_AlertType.COLD_BOX); subTyps.Add(E_AlertType.HOT_BOX); subTyps.Add(E_AlertType.HIGH_VOLTAGE); subTyps.Add(E_AlertType.MSB); subTyps.Add(E_AlertType.DISK); subTyps.Add(E_AlertType.CRC_ERROR); subTyps.Add(E_AlertType.KEYBOARD); subTyps.Add(E_AlertType.LEDS); subTyps.Add(E_AlertType.RELAY); subTyps.Add(E_AlertType.NORMAL_POWER_OFF); subTyps.Add(E_AlertType.ELECTRIC_SHOCK); subTyps.Add(E_AlertType.COLD_BOX_ALERT); subTyps.Add(E_AlertType.KEYPAD);
                    subTyps.Add(E_AlertType.RELAY_FEEDBACK);
                }

                // Outputs alerts related to Electric.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Power && o.Handled))
                {
                    // Power contributes only POWER_SUPPLY, which Peripherals also emits, so
                    // enabling both yields two copies.
                    subTyps.Add(E_AlertType.POWER_SUPPLY);
                }

                // Outputs alerts related to SpotReport.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.ReportEvents && o.Handled))
                {
                    // ReportEvents maps to a single sub type.
                    subTyps.Add(E_AlertType.SPOTREPORT_EVENTS);
                }

                // Outputs alerts related to KeyPad.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.KeyPad && o.Handled))
                {
                    // KEYPAD is also emitted by Peripherals, so enabling both categories yields it
                    // twice.
                    subTyps.Add(E_AlertType.KEYPAD);
                }

                // Outputs alerts related to Water Level.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.WaterLevel && o.Handled))
                {
                    // WaterLevel covers the two float sensors; the separate WaterLeak category
                    // further down uses different sub types.
                    subTyps.Add(E_AlertType.BOTTOM_SENSOR); subTyps.Add(E_AlertType.UPPER_SENSOR);
                }

                // Outputs alerts related to LowVoltage.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.LowVoltage && o.Handled))
                {
                    // LowVoltage maps to a single sub type of its own.
                    subTyps.Add(E_AlertType.LOW_VOLTAGE);
                }

                // Outputs alerts related to SystemState.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.SystemState && o.Handled))
                {
                    // EMAIL_SEND is added only if it is not already in the list built so far.
                    if (!subTyps.Any(alertSubType => alertSubType == E_AlertType.EMAIL_SEND))
                    {
                        subTyps.Add(E_AlertType.EMAIL_SEND);
                    }
                    // These two diffuse sub types are added unconditionally whenever SystemState
                    // is handled.
                    subTyps.Add(E_AlertType.DIFFUSE_WATER_PUMP); subTyps.Add(E_AlertType.DIFFUSE_AND_GO_AVAILABILITY_FEEDBACK);
                }

                // Outputs alerts related to Peripheral Connection.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Supervision && o.Handled))
                {
                    // Supervision maps to peripheral connection sub types;
                    // WATER_DECOMPRESSING_PUMP here overlaps with Peripherals.
                    subTyps.Add(E_AlertType.DIOD); subTyps.Add(E_AlertType.DIOD_SUSPENDED_74); subTyps.Add(E_AlertType.LOCAL_TERMINAL); subTyps.Add(E_AlertType.WATER_DECOMPRESSING_PUMP);
                }

                // Outputs alerts related to Panic (SOS).
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Panic && o.Handled))
                {
                    // Panic spans emergency calls and fall alarms on this line, and on the next
                    // line high severity, fence and the vacancy timers at 5, 30, 60 and 120
                    // minutes.
                    subTyps.Add(E_AlertType.Fall); subTyps.Add(E_AlertType.FallAlarm); subTyps.Add(E_AlertType.Emergency); subTyps.Add(E_AlertType.MedEmerg); subTyps.Add(E_AlertType.NonMedEmerg); subTyps.Add(E_AlertType.EmergUndialablNo);
                    subTyps.Add(E_AlertType.HighSeverity); subTyps.Add(E_AlertType.FenceAlarm); subTyps.Add(E_AlertType.MinuteVacancy); subTyps.Add(E_AlertType.MinuteVacancy5); subTyps.Add(E_AlertType.MinuteVacancy30); subTyps.Add(E_AlertType.MinuteVacancy60); subTyps.Add(E_AlertType.MinuteVacancy120);
                }

                // Outputs alerts related to possible Fall.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Fall && o.Handled))
                { subTyps.Add(E_AlertType.PossbleFall); subTyps.Add(E_AlertType.ConfOfFall); }

                // Outputs alerts related to Door (motion).
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Door && o.Handled))
                { subTyps.Add(E_AlertType.FridgeMotion); subTyps.Add(E_AlertType.MotionDetected); }

                // Outputs alerts related to No Activity In The Morning (not at home).
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.NoActivityInTheMorning && o.Handled))
                { subTyps.Add(E_AlertType.NotAtHomeDay); subTyps.Add(E_AlertType.MinutesOutOfDoor); }

                // Outputs alerts related to Technical.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Technical && o.Handled))
                {
                    // Technical is the largest non-peripheral group. Across these lines it covers
                    // system and sensor trouble, phone line and SIM state, front door events,
                    // batteries, sensor supervision, AC power, device and app settings, Wi-Fi
                    // coverage and the mobile location and Bluetooth switches.
                    subTyps.Add(E_AlertType.SystemTrouble); subTyps.Add(E_AlertType.SensorTrippedTrouble); subTyps.Add(E_AlertType.SensorTamperTrouble); subTyps.Add(E_AlertType.PSTN); subTyps.Add(E_AlertType.PSTNOk); subTyps.Add(E_AlertType.SimCardAlarm); subTyps.Add(E_AlertType.SimCardOk);
                    subTyps.Add(E_AlertType.FrontDoorOpenTooLong); subTyps.Add(E_AlertType.FrontDoorOpenTooShort); subTyps.Add(E_AlertType.FrontDoorArmingFailure); subTyps.Add(E_AlertType.FrontDoorDeactivated); subTyps.Add(E_AlertType.FrontDoorDeactivateConfirm); subTyps.Add(E_AlertType.FileDownloadFailed);
                    subTyps.Add(E_AlertType.Battery); subTyps.Add(E_AlertType.SensorAbsent); subTyps.Add(E_AlertType.TamperAlert); subTyps.Add(E_AlertType.SensorTestTimeout); subTyps.Add(E_AlertType.EHCP_RF_SENSOR_BATTERY_LOW); subTyps.Add(E_AlertType.EHCP_RF_SENSOR_OUT_OF_DATE);
                    subTyps.Add(E_AlertType.EHCP_ANN_SENSOR_AC_POWER_FAIL); subTyps.Add(E_AlertType.EHCP_ANN_SENSOR_AC_POWER_OK); subTyps.Add(E_AlertType.LogingNotificationSend); subTyps.Add(E_AlertType.PhoneNumberDialingSetting); subTyps.Add(E_AlertType.DeviceStatus); subTyps.Add(E_AlertType.DeviceID);
                    subTyps.Add(E_AlertType.ApplicationUpgrade); subTyps.Add(E_AlertType.PhoneNumberModification); subTyps.Add(E_AlertType.WIFICoverageAlert); subTyps.Add(E_AlertType.BatteryLow); subTyps.Add(E_AlertType.BatteryOk);
                    subTyps.Add(E_AlertType.EHCP_MBL_LOCATIONS_SERVICES_OFF); subTyps.Add(E_AlertType.EHCP_MBL_LOCATIONS_SERVICES_ON); subTyps.Add(E_AlertType.EHCP_MBL__BLUETOOTH_IS_OFF); subTyps.Add(E_AlertType.EHCP_MBL__BLUETOOTH_IS_ON);
                }

                // Outputs alerts related to Extreme Temperature.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.ExtremeTemperature && o.Handled))
                { subTyps.Add(E_AlertType.LowTemp); subTyps.Add(E_AlertType.LowTempOkay); subTyps.Add(E_AlertType.HighTemp); subTyps.Add(E_AlertType.HighTempOkay); }

                // Outputs alerts related to Low Activity (daily trends).
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.LowActivity && o.Handled))
                { subTyps.Add(E_AlertType.ExcessiveActivityAlarm); }

                // Outputs alerts related to Presence (a third party's monitor failure).
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Presence && o.Handled))
                { subTyps.Add(E_AlertType.ExcessiveActivityAlarm); }

                // Outputs alerts related to Unexpected Entry Exit.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.UnexpectedEntryExit && o.Handled))
                { subTyps.Add(E_AlertType.UnexpectedEntryExit); }

                // Outputs alerts related to Smoke.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Smoke && o.Handled))
                { subTyps.Add(E_AlertType.Smoke); subTyps.Add(E_AlertType.SmokeOkay); }

                // Outputs alerts related to Gas.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Gas && o.Handled))
                { subTyps.Add(E_AlertType.Gas); subTyps.Add(E_AlertType.GasOkay); subTyps.Add(E_AlertType.GasNotOkay); }

                // Outputs alerts related to Water Leak.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.WaterLeak && o.Handled))
                { subTyps.Add(E_AlertType.WaterLevelAlarm); subTyps.Add(E_AlertType.WaterLevelOkayAlarm); }

                // Outputs alerts related to Activity (abnormal activity).
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.Activity && o.Handled))
                { subTyps.Add(E_AlertType.NormalGrpAlert); subTyps.Add(E_AlertType.NoMovementGrpAlert); subTyps.Add(E_AlertType.OOORetriggeredFalseNormalGrpAlert); subTyps.Add(E_AlertType.DoorOpen); subTyps.Add(E_AlertType.ExcessiveActivityAlarm); }

                // Outputs alerts related to Excessive Activity.
                if (AlertPreferences.Any(o => o.AlertType == AlertTypes.ExcessiveActivity && o.Handled))
                { subTyps.Add(E_AlertType.ExcessiveActivityAlarm); }
                // An empty input list, or one where no entry is handled, reaches here with an
                // empty list.
                return subTyps;
            }
            catch (Exception ex)
            {
                // The empty list returned on failure looks the same to the caller as "nothing
                // handled", so the log entry is the only trace of the error.
                _logger.Error("Error getting sub type list, ex: " + ex);
                return new List<E_AlertType>();
            }
        }

        /// <summary>
        /// Load alert status to alert preference list.
        /// </summary>
        /// <param name="list"></param>
        /// <param name="type"></param>
        /// <param name="boolValue"></param>
        private void LoadAlertPreference(List<AlertPreference> list, AlertTypes type, bool boolValue)
        {
            // Upsert keyed on AlertType. Only the first matching entry is updated, so if the list
            // already holds two entries for one type, the second keeps its old flag. A null list
            // throws here, and this method does not catch it.
            var alert_lastType = list.FirstOrDefault(o => o.AlertType == type);
            if (alert_lastType != null)
            {
                // Example: for a list [Smoke=false], calling with (Smoke, true) flips the existing
                // entry in place and the count stays 1.
                alert_lastType.Handled = boolValue;
            }
            else
            {
                // No entry for this type exists yet, so one is appended; for [Smoke=true], calling
                // with (Gas, false) gives [Smoke=true, Gas=false].
                var alert_newType = new AlertPreference { AlertType = type, Handled = boolValue };
                list.Add(alert_newType);
            }
        }

        /// <summary>
        /// Calculates system status.
        /// </summary>
        /// <param name="iCpId"></param>
        /// <param name="alrtList"></param>
        /// <returns></returns>
        private SystemStatus calcSystemStatus(int iCpId, List<Alert> alrtList)
        {
            // This outer handler only sees failures outside the inner try, such as building the
            // initial SystemStatus; both handlers log and return null.
            try
            {
                // Alerts whose iAlrtType is at most this value (types 0 to 2) are treated as
                // treatment-session alerts throughout the loop.
                int alrtSession = 2; //Session

                // Defaults describe a quiet system. With no alerts, or a null list, the caller
                // gets MAINTAINED/OK, session 0 and state 3, and iAlrtNum is left unset when the
                // list is null.
                var SysStatus = new SystemStatus()
                {
                    eSysStstus = SystemStatusEnum.MAINTAINED,
                    Severity = StatusSeveritiesEnum.OK,
                    iActvSession = 0,
                    iSysState = 3
                };

                // Flags collected during the loop; they are turned into a single status only after
                // every alert has been seen.
                bool hasSession = false, criticalAlert = false, gotoSvcAlrt = false, peripheralConnectionAlert = false;
                
                try
                {
                    if (alrtList != null)
                    {
                        SysStatus.iAlrtNum = alrtList.Count;
                        foreach (Alert alrt in alrtList)
                        {
                            // The assignment inside the if latches hasSession on the first session
                            // alert. That alert also resets iActvSession to 0, which discards any
                            // session id taken from a supervision alert that came earlier in the
                            // list.
                            if (!hasSession)
                            {
                                if (hasSession = alrt.iAlrtType <= alrtSession)
                                {
                                    SysStatus.iActvSession = 0;
                                }
                            }

                            // Keeps the minimum alert state seen, starting from 3. For states 5,
                            // 1, 2 the value goes 3, 3, 1, 1.
                            SysStatus.iSysState = SysStatus.iSysState > alrt.iAlrtState ? alrt.iAlrtState : SysStatus.iSysState;

                            // Once a session alert has been seen, later alerts only enter this
                            // branch. Type 4 and type 3 alerts after that point no longer set
                            // their flags or mainAlrt, so the list order affects the outcome.
                            if (hasSession)
                            {
                                if (alrt.iAlrtType <= alrtSession)
                                {
                                    // A later session alert with a positive session id overwrites
                                    // an earlier one, so the last such alert in the list wins.
                                    if (alrt.iAlrtSessionId > 0)
                                    {
                                        SysStatus.iActvSession = alrt.iAlrtSessionId;
                                    }

                                    if (alrt.Param2 != null)
                                    {
                                        // Severity only ever rises. A trimmed Param2 equal to the
                                        // enum name URGENT or CRITICAL sets URGENT, and any other
                                        // text leaves the current value.
                                        SysStatus.Severity = alrt.Param2.Trim() == StatusSeveritiesEnum.URGENT.ToString()
                                            || alrt.Param2.Trim() == StatusSeveritiesEnum.CRITICAL.ToString()
                                            ? StatusSeveritiesEnum.URGENT : SysStatus.Severity;
                                    }

                                    // The description is mapped to a sub type through
                                    // GetAlertSubType. Temperature graph, below-limit temperature,
                                    // disabled massage and muscle sleep mode force URGENT in the
                                    // same one-way manner.
                                    var subType = GetAlertSubType(alrt.sAlrtDescription);
                                    SysStatus.Severity = (subType == E_AlertType.TEMPERATURE_GRAPH || subType == E_AlertType.MASSAGE_DISABLED
                                            || subType == E_AlertType.TEMPERATURE_BELOW_LIMIT || subType == E_AlertType.MUSCLE_SLEEP_MODE) ?
                                            StatusSeveritiesEnum.URGENT : SysStatus.Severity;

                                    // criticalAlert is raised only by session alerts, which gives
                                    // CRITICAL top priority in the final status.
                                    if (alrt.iAlrtState == (int)STATE_TYPES.CRITICAL)
                                    {
                                        criticalAlert = true;
                                    }
                                }
                            }
                            else if (alrt.iAlrtType == 4)//Supervision Alert
                            {
                                // Reached only for type 4 alerts seen before any session alert, as
                                // the else-if chain shows.
                                peripheralConnectionAlert = true;
                                // A null description gives an empty string. Otherwise the text
                                // Supervision is replaced with "Peripheral Connection " (note the
                                // trailing space), so "Supervision lost" becomes "Peripheral
                                // Connection  lost". The last qualifying type 4 alert sets the
                                // final value.
                                SysStatus.mainAlrt = alrt.sAlrtDescription == null ? "" : alrt.sAlrtDescription.Contains(AlertTypes.Supervision.ToString()) ? alrt.sAlrtDescription.Replace(AlertTypes.Supervision.ToString(), "Peripheral Connection ") : alrt.sAlrtDescription;

                                if (alrt.iAlrtSessionId > 0)
                                {
                                    SysStatus.iActvSession = alrt.iAlrtSessionId;
                                }
                            }
                            else if (alrt.iAlrtType == 3)
                            {
                                // Type 3 alerts mark a go-to-service condition, again only when
                                // they come before any session alert.
                                gotoSvcAlrt = true;
                            }

                            // This check runs for every alert whatever hasSession is, so session,
                            // type 3 and other types all qualify, and only type 4 is excluded.
                            if (alrt.iAlrtState == (int)STATE_TYPES.CRITICAL && alrt.iAlrtType != 4)
                            {
                                // Keeps the critical alert with the latest dAlrtStatusDateTime.
                                // Because the comparison is strict, a tie keeps the alert that
                                // came first.
                                if (SysStatus.alert == null || SysStatus.alert.dAlrtStatusDateTime < alrt.dAlrtStatusDateTime)
                                {
                                    SysStatus.alert = alrt;
                                }
                            }
                        }
                    }
					
                    // The status is chosen by fixed priority: CRITICAL, then TREATMENT_RUNNING,
                    // then GOTO_SERVICE, then PERIPHERAL_CONNECTION_ALERT, else the MAINTAINED
                    // default. For example, a running session plus a go-to-service alert yields
                    // TREATMENT_RUNNING.
                    if (criticalAlert)
                    {
                        SysStatus.eSysStstus = SystemStatusEnum.CRITICAL;
                    }
                    else if (hasSession)
                    {
                        SysStatus.eSysStstus = SystemStatusEnum.TREATMENT_RUNNING;
                    }
                    else if (gotoSvcAlrt)
                    {
                        SysStatus.eSysStstus = SystemStatusEnum.GOTO_SERVICE;
                    }
                    else if (peripheralConnectionAlert)
                    {
                        SysStatus.eSysStstus = SystemStatusEnum.PERIPHERAL_CONNECTION_ALERT;
                    }
                }
                catch (Exception ex)
                {
                    // Returns null rather than a partly filled status, so callers must handle null
                    // as "status unknown".
                    _logger.Error(ex, "Error Calculating System Status for Patient with iCpId = " + iCpId);
                    return null;
                }

                // The status is returned with the alert count, the lowest state, severity, session
                // id, main alert text and latest critical alert collected above.
                return SysStatus;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error Calculating System Status for Patient with iCpId = " + iCpId);
                return null;
            }
        }
    }
}
