/*
 * Decides whether an alarm-receiver event may go to one subscriber by matching the event's
 * received status against that subscriber's rules. The rules come from a system parameter holding
 * a JSON list. They are loaded once and copied into the active list when SubscriberId is set.
 * AllowSend parses the message data, extracts the status and checks it against that list.
 * SubscriberId must therefore be set before AllowSend is called.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;

using LORRITOR.EventUploader.Common.Interfaces;
using LORRITOR.EventUploader.Formatters.Common.Model;
using LORRITOR.EventUploader.Formatters.Common.Model.Enums;
using LORRITOR.EventUploader.Formatters.Common.Model.Utility;

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.Filters.AlarmReceiverEventStatusFilter
{
    public class AlarmEventReceivedStatusFilter : IFilter
    {
        #region Constants
        private const string CallerName = "EUP_AlarmReceiverEventReceivedStatusFilter";
        /// <summary>
        /// With CallerName and the subscriber id, forms the system-parameter key under which the
        /// rule JSON is stored.
        /// </summary>
        private const string FilterDataKey = "FilterData";
        #endregion

        #region Fields
        private int _subscriberId;
        private readonly ISystemParametersManager _systemParametersManager;
        private List<AlarmReceiverFilterRule> _jsonFilterData;
        private List<AlarmReceiverFilterRule> _filterList;
        #endregion

        #region Properties
        public int SubscriberId
        {
            get => _subscriberId;
            set
            {
                _subscriberId = value;
                _filterList = FilterData; // Assigning FilterData to _filterList when SubscriberId is set
            }
        }

        private List<AlarmReceiverFilterRule> FilterData
        {
            get
            {
                // Loaded only on the first read; every later read returns this cached list.
                if (_jsonFilterData == null)
                {
                    if (_systemParametersManager.Get<string>(new SystemParameterKey(FilterDataKey, CallerName, SubscriberId.ToString()), out var filterData))
                    {
                        _jsonFilterData = JsonConvert.DeserializeObject<List<AlarmReceiverFilterRule>>(filterData);
                        return _jsonFilterData;
                    }

                    // A missing parameter caches an empty list, so AllowSend then rejects every
                    // event.
                    _jsonFilterData = new List<AlarmReceiverFilterRule>();
                }

                return _jsonFilterData;
            }
        }
        #endregion

        public AlarmEventReceivedStatusFilter(WeR.Infrastructure.SystemParameters.ISystemParametersManager systemParametersManager)
        {
            _systemParametersManager = systemParametersManager;
        }

        /// <summary>
        /// Default-deny: a status with no rule, or with only Allow false rules, is rejected. For
        /// example, with rules {A, true} and {B, false}, status A passes while B and any unlisted
        /// status fail.
        /// </summary>
        public bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state)
        {
            #region Data Extraction
            var data = JObject.Parse(message.Data);
            var alarmReceiverEventReceivedStatus = JsonHelper.ExtractAlarmReceiverEventReceivedStatus(data);
            #endregion

            #region Filter Rule Exists
            // Check if there is a filter rule in _filterList that matches alarmReceiverEventReceivedStatus and has Allow set to true
            var filterRuleMatch = _filterList.Exists(o => o.AlarmReceiverEventReceivedStatus == alarmReceiverEventReceivedStatus && o.Allow == true);
            if (filterRuleMatch)
            {
                return true;
            }
            else
            {
                return false;
            }
            #endregion
        }
    }

    /// <summary>
    /// One entry of the deserialized JSON rule list; duplicate entries for a status pass if any one
    /// has Allow true.
    /// </summary>
    public class AlarmReceiverFilterRule
    {
        public AlarmReceiverEventReceivedStatusTypes AlarmReceiverEventReceivedStatus { get; set; }
        public bool Allow { get; set; }
    }
}
