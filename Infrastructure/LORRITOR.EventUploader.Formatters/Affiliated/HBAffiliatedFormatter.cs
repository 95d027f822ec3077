using LORRITOR.EventUploader.Common.Interfaces;
using LORRITOR.EventUploader.Transmitters.Affiliated.Common.Entities;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.Formatters.Affiliated
{
    /// <summary>
    /// The affiliated alarm centre's heartbeat: a static alarm (HRT) under the centre's account number for the subscriber,
    /// the system parameter CsNo of EUP_HBAffiliatedFormatter (none: no heartbeat); its events as <see cref="AffiliatedFormatter"/>.
    /// </summary>
    public class HBAffiliatedFormatter : AffiliatedFormatter, IHeartbeatFormatter<string>
    {
        private const string CallerName = "EUP_HBAffiliatedFormatter";
        private const string CsNoKey = "CsNo";

        public string GetMessage(ConcurrentDictionary<string, object> state) =>
            IocManager.Instance.Resolve<ISystemParametersManager>().Get(new SystemParameterKey(CsNoKey, CallerName, SubscriberId.ToString()), out string csNo)
                ? JsonConvert.SerializeObject(new AffiliatedStaticAlarm { CsNo = csNo })
                : null;
    }
}
