using Newtonsoft.Json;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace BL.Parsing.Kafka;

/// <summary>
/// Фабрика событий по внешним системам
/// </summary>
public class ExternalSystemEventFactory : IExternalSystemEventFactory
{
    /// <summary>
    /// Сформировать объект событий по внешней системе
    /// </summary>
    public IExternalSystemEvent CreateEvent(ExternalSystemEventTypesEnum eventTypeEnum)
    {
        // The enum member's name is the registration key, so renaming a member means renaming its
        // event registration.
        return IocManager.Instance.Resolve<IExternalSystemEvent>(eventTypeEnum.ToString());
    }
}
