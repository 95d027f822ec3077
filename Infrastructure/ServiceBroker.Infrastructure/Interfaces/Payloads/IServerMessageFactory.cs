using WeR.Infrastructure.Enums.AdlEventModel;

namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// Builds the messages the server sends itself.
    /// </summary>
    public interface IServerMessageFactory
    {
        IServerMessage BuildAlertServerMessage(int panelId, eAlertGroupType alertGroupType, E_AlertType alertType, string deviceLabel);
    }
}
