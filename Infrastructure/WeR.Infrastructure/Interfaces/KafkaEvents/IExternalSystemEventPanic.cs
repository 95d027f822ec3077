/*
 * A panic event from an external system, adding a panic kind and an AdditionalOpActCode string.
 */
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// A PERS panic.
    /// </summary>
    public interface IExternalSystemEventPanic : IExternalSystemEvent
    {
        ExternalSystemPanicTypeEnum PanicType { get; set; }
        string AdditionalOpActCode { get; set; }
    }
}
