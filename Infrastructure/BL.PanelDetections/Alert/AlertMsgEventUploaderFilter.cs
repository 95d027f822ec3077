using System;
using Newtonsoft.Json;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Alerts;
using WeR.Infrastructure.SystemParameters;

namespace BL.PanelDetections.Alert
{
    /// <summary>
    /// Keeps from the event uploader the alerts of the events (EHCP_EVENT names) listed in the system parameter
    /// FilteredEvents of AlertMsgEventUploaderFilter (a JSON array; none by default).
    /// </summary>
    public class AlertMsgEventUploaderFilter : IAlertMsgEventUploaderFilter
    {
        private readonly ISystemParametersManager _systemParametersManager;

        public AlertMsgEventUploaderFilter(ISystemParametersManager systemParametersManager)
        {
            _systemParametersManager = systemParametersManager;
        }

        public bool IsFiltered(IAlertMsg alertMsg) =>
            _systemParametersManager.Get(new SystemParameterKey("FilteredEvents", nameof(AlertMsgEventUploaderFilter)), out string events) &&
            Array.IndexOf(JsonConvert.DeserializeObject<string[]>(events), alertMsg.SpecificEvent?.ehcpEvent.ToString()) >= 0;
    }
}
