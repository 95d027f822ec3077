using LORRITOR.EventUploader.Common.Interfaces;
using Newtonsoft.Json;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using System;
using System.Collections.Concurrent;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.Filters.MobileWhiteListFilter
{
    /// <summary>
    /// Sends only the events of the panels (mobile units) on the subscriber's white list: the system parameter WhiteList
    /// of EUP_MobileWhiteListFilter, a JSON array of panel ids. Without a list nothing is sent.
    /// </summary>
    public class MobileWhiteListFilter : IFilter
    {
        private const string CallerName = "EUP_MobileWhiteListFilter";
        private const string WhiteListKey = "WhiteList";
        private readonly ISystemParametersManager _systemParametersManager;
        private int[] _whiteList = Array.Empty<int>();
        private int _subscriberId;

        public MobileWhiteListFilter(ISystemParametersManager systemParametersManager)
        {
            _systemParametersManager = systemParametersManager;
        }

        public int SubscriberId
        {
            get => _subscriberId;
            set
            {
                _subscriberId = value;
                if (_systemParametersManager.Get(new SystemParameterKey(WhiteListKey, CallerName, value.ToString()), out string whiteList))
                    _whiteList = JsonConvert.DeserializeObject<int[]>(whiteList);
            }
        }

        public bool AllowSend(IEupSubscriberManagerInternalServerMessagePayload message, ConcurrentDictionary<string, object> state) =>
            Array.IndexOf(_whiteList, message.PanelId) >= 0;
    }
}
