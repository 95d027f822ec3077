/*
 * Message filter driven by two system parameters stored per subscriber: a JSON list of rules and a
 * filter mode. Assigning SubscriberId loads both into fields, and AllowSend then compares the
 * message's event code with the rules' event codes. SubscriberId must be set before AllowSend is
 * called, because the rule list is null until then.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Newtonsoft.Json;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.SystemParameters;
using LORRITOR.EventUploader.Common.Interfaces;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace LORRITOR.EventUploader.BE.Filters
{
    /// <summary>For future use</summary>
    public class JsonFilter : IFilter
    {
        #region members

        private int _subscriberId;

        private const string CallerName = "EUP_JsonFilter";
        private const string FilterDataKey = "FilterData";
        private const string FilterModeKey = "FilterMode";
        private List<FilterRule> _jsonFilterData;

        private List<FilterRule> _filterList;
        private FilterModes? _filterMode;

        private ISystemParametersManager _systemParametersManager;
        #endregion

        #region prop

        /// <summary>
        /// The setter stores the id first because both getters build their parameter keys from
        /// SubscriberId.
        /// </summary>
        public int SubscriberId { get { return _subscriberId; } set { _subscriberId = value; _filterList = FilterData; _filterMode = FilterMode; } }

        private ISystemParametersManager SystemParametersManager
        {
            get
            {
                return _systemParametersManager ?? (_systemParametersManager = IocManager.Instance.Resolve<ISystemParametersManager>());
            }
        }

        private List<FilterRule> FilterData
        {
            get
            {
                if (_jsonFilterData == null)
                {
                    string jsonFilterData;

                    // Once the rules are loaded, or set to an empty list when the parameter is
                    // absent, the cached list is returned even if SubscriberId changes later.
                    if (SystemParametersManager.Get(new SystemParameterKey(FilterDataKey, CallerName, SubscriberId.ToString()), out jsonFilterData))
                    {
                        return _jsonFilterData = JsonConvert.DeserializeObject<List<FilterRule>>(jsonFilterData);
                    }
                    else
                    {
                        _jsonFilterData = new List<FilterRule>();
                    }
                }

                return _jsonFilterData;
            }
        }

        private FilterModes? FilterMode 
        { 
            get
            {
                if (_filterMode == null)
                {
                    string filterModeStr;

                    // If the mode is absent, the field stays null and the parameter is queried
                    // again on each read. An unknown mode name makes Enum.Parse throw.
                    if (SystemParametersManager.Get(new SystemParameterKey(FilterModeKey, CallerName, SubscriberId.ToString()), out filterModeStr))
                    {
                        return _filterMode = (FilterModes)Enum.Parse(typeof(FilterModes), filterModeStr);
                    }
                }

                return _filterMode;
            }
        }

        #endregion

        #region impl fun

        public bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state)
        {
            // The event code must parse as an EHCP_EVENT name or number, and anything else throws
            // ArgumentException.
            EHCP_EVENT eventCode = (EHCP_EVENT)Enum.Parse(typeof(EHCP_EVENT), message.EventCode);

            // With rules for events A and B in whitelist mode, A is allowed and C is blocked. In
            // any other mode, including no mode, A is blocked and C is allowed.
            if(_filterMode == FilterModes.Whitelist)
            {
                return _filterList.Exists(o => o.EventCode == eventCode);
            }
            else
            {
                return !_filterList.Exists(o => o.EventCode == eventCode);
            }
        }

        #endregion
    }
}
