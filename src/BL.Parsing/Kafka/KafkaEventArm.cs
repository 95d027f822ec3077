/*
 * Represents an arm-mode change received over Kafka: it reports a fixed arm-mode-changed event
 * code with unknown event and state types, and builds an alert whose specific event carries that
 * code and the attribute list.
 */
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace BL.Parsing.Kafka {
  public class KafkaEventArm : ExternalSystemKafkaEventBase, IExternalSystemEventArm {
    public override EHCP_EVENT EhcpEvent {
      get {
        return EHCP_EVENT.EHCP_EVENT_000_Arm_Mode_Changed;
      }
    }

    public override ExternalSystemEventTypesEnum EventType {
      get {
        return ExternalSystemEventTypesEnum.Unknown;
      }
    }

    public override ExternalSystemStateTypeEnum StateType {
      get {
        return ExternalSystemStateTypeEnum.Unknown;
      }
    }

    private ExternalSystemArmTypeEnum armyType;

    public ExternalSystemArmTypeEnum ArmyType {
      get {
        return armyType;
      }
      set {
        armyType = value;
      }
    }

    public IAlertMsg GetAlertMessage() {
      IAlertMsg result = base.GetAlertMessage();

      // The message object comes from the IoC container and is filled in before it is attached to
      // the base alert.
      var msg = IocManager.Instance.Resolve<IEHCP_EVENT_Arm_Mode_Changed>();
      msg.ehcpEvent = EhcpEvent;
      // This list includes the instance-name import id that the Kafka base appends.
      msg.AdditionalAttributes = GetAdditionalAttributes();

      result.SpecificEvent = msg;

      return result;
    }
  }
}
