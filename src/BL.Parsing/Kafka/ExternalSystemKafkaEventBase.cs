/*
 * Base for Kafka-sourced external-system events: the alert message comes straight from the base
 * event, and the attribute list gains the instance name as its unique import id.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.KafkaEvents;

namespace BL.Parsing.Kafka {
  public abstract class ExternalSystemKafkaEventBase : ExternalSystemEventBase, IExternalSystemEvent {
    public IAlertMsg GetAlertMessage() {
      return base.GetAlertMessage();
    }
    public List<KeyValuePair<AlertAttributeTypeEnum, string>> GetAdditionalAttributes() {
      // Entries from the base come first, and the import id is appended after them.
      List<KeyValuePair<AlertAttributeTypeEnum, string>> attributes = base.GetAdditionalAttributes();
      attributes.Add(new KeyValuePair<AlertAttributeTypeEnum, string>(AlertAttributeTypeEnum.UUniqueImportId_207, InstanceName));
      return attributes;
    }
  }
}
