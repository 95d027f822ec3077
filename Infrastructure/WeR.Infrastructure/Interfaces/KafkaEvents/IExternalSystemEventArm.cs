using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.KafkaEvents
{
    /// <summary>
    /// The arm state of the external panel changed.
    /// </summary>
    public interface IExternalSystemEventArm : IExternalSystemEvent
    {
        ExternalSystemArmTypeEnum ArmyType { get; set; }
    }
}
