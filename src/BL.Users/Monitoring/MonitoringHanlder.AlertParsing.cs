/*
 * Turns alert XML from the agent into Alert objects, and turns a resident's monitoring row into a
 * list of alert preferences. ParseAlerts wraps the text in a root element, reads each row's child
 * elements through the generic Read helper, and derives each alert's subtype by passing the
 * description through GetAlertSubType. ToAlertConfig is separate: it passes each alert type and
 * its flag from the row to LoadAlertPreference, and adds the device- and feature-dependent types
 * only when the row says they apply.
 */
using System;
using System.Collections.Generic;
using ADLResources;
using LORRITOR.Zeus.Core.Model.Enums;
using LORRITOR.Zeus.Core.Model;
using System.Xml.Linq;
using WeR.Infrastructure.Constants;
using WeR.Infrastructure.DTO.Monitoring;
using WeR.Infrastructure.Entites.Monitoring;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Helpers.Monitoring;
using WeR.Infrastructure.Interfaces.Monitoring;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.NullableExtensions;
using static WeR.Infrastructure.Constants.MonitoringApi;
namespace BL.Users.Monitoring
{
    public partial class MonitoringHanlder : IMonitoringHanlder
    {
        // Parsing agent XML data
        private List<Alert> ParseAlerts(string alertXml)
        {
            List<Alert> alerts = new();
            // Null, empty or whitespace input yields an empty list rather than a parse attempt.
            if (string.IsNullOrWhiteSpace(alertXml))
                return alerts;

            try
            {
                // The input may hold several top-level row elements, which is not a well-formed
                // document on its own, so it is wrapped in a single root before parsing.
                var xml = XElement.Parse("<root>" + alertXml + "</root>");

                foreach (var node in xml.Descendants("row"))
                {
                    // A missing child element falls back to the given default, so a row with no
                    // children still produces an alert with empty strings, zeros and
                    // DateTime.MinValue.
                    var alert = new Alert
                    {
                        sAlrtDescription = Read<string>(node, "sAlrt", ""),
                        iAlrtState = Read<int>(node, "iAlertStstus", 0),
                        iAlrtSessionId = Read<int>(node, "iAlrtHndlrId", 0),
                        Param2 = Read<string>(node, "sPrm2", "").Trim(),
                        iAlrtType = Read<int>(node, "iAlertTypeId", 0),
                        iAlrtId = Read<int>(node, "iAlertStatusId", 0),
                        dAlrtStatusDateTime = Read<DateTime>(node, "dStatusDateTime", default(DateTime)),
                        AlertSubType = GetAlertSubType(Read<string>(node, "sAlrt", ""))
                    };

                    alerts.Add(alert);
                }
            }
            catch (Exception ex)
            {
                // Any parse or conversion error ends the loop, so the caller gets the alerts built
                // before the failing row rather than an exception.
                _logger.Error(ex, "ParseAlerts");
            }

            return alerts;
        }

        private T Read<T>(XElement reader, string column, T defaultValue = default)
        {
            var element = reader.Element(column);
            // Only a missing element takes the default; a present but empty element goes on to
            // conversion.
            if (element == null)
                return defaultValue; // missing column

            // Type conversions
            if (typeof(T).IsEnum)
                return (T)Enum.ToObject(typeof(T), element.Value);

            // Convert.ChangeType uses the current culture, so dates and numbers must match its
            // format, and a value that cannot convert throws to the caller.
            return (T)Convert.ChangeType(element.Value, typeof(T));
        }
        private E_AlertType GetAlertSubType(string text)
        {
            // The description string is reduced to a resource key, which is either remapped below
            // or parsed directly as an enum name.
            string key = ResourceHelper.Instance.ExtractKeyFromADLString(text);
            E_AlertType realtype;

            switch (key)
            {
                case "E_ALERT_TYPE_CHECKOUT_V2":
                    realtype = E_AlertType.E_ALERT_TYPE_PRESENCE;
                    break;
                case "E_ALERT_TYPE_LMTED_DURATION_OPENED_V2":
                case "E_ALERT_TYPE_LMTED_DURATION_OPENED_V3":
                    realtype = E_AlertType.E_ALERT_TYPE_DOOR_LIMITED_DURATION_OPENED_FRIDGE;
                    break;
                default:
                    // If the key matches no enum name, realtype is left as the enum's zero value;
                    // for example, an unknown key yields default(E_AlertType).
                    Enum.TryParse(key, out realtype);
                    break;
            }

            return realtype;
        }
        private List<AlertPreference> ToAlertConfig(MonitoringResidentDTO row)
        {
            var list = new List<AlertPreference>();
            var analyticsSupport = row.AnalyticSupported;
            var expressSupport = row.ExpressSupported;

            var isWaterleakageIsntalled = row.isWaterLeakageInstalled;
            var isSmokeDetectorIsntalled = row.isSmokeDetectorInstalled;
            var isGasAlarmIsntalled = row.isGasAlarmInstalled;

            // Nine types are added for every row regardless of installed devices, each with its
            // own flag from the row.
            LoadAlertPreference(list, AlertTypes.Panic, row.bGetPanic);
            LoadAlertPreference(list, AlertTypes.Door, row.bGetDoor);
            LoadAlertPreference(list, AlertTypes.NoActivityInTheMorning, row.bGetNtAtHm);
            LoadAlertPreference(list, AlertTypes.Technical, row.bGetTech);
            LoadAlertPreference(list, AlertTypes.ExtremeTemperature, row.GetExtremeTemperature);
            LoadAlertPreference(list, AlertTypes.LowActivity, row.GetLowActivityAlert);
            LoadAlertPreference(list, AlertTypes.Fall, row.bGetFall);
            LoadAlertPreference(list, AlertTypes.Presence, row.GetPresenceAlert);
            LoadAlertPreference(list, AlertTypes.UnexpectedEntryExit, row.GetUnexpectedEntryExit);
            // The smoke, gas and water leak types are added only when the matching detector is
            // installed.
            if (isSmokeDetectorIsntalled)
            {
                LoadAlertPreference(list, AlertTypes.Smoke, row.bGetSmoke);
            }
            if (isGasAlarmIsntalled)
            {
                LoadAlertPreference(list, AlertTypes.Gas, row.GetGasAlert);
            }
            
            if (isWaterleakageIsntalled)
            {
                LoadAlertPreference(list, AlertTypes.WaterLeak, row.bGetWtLkge);
            }
            // The activity and excessive activity types depend on the row's analytics and express
            // support flags rather than on installed devices.
            if (analyticsSupport)
            {
                LoadAlertPreference(list, AlertTypes.Activity, row.bGetActvt);
            }
            if (expressSupport)
            {
                LoadAlertPreference(list, AlertTypes.ExcessiveActivity, row.GetExcessiveActivityAlert);
            }

            return list;
        }
    }
}
