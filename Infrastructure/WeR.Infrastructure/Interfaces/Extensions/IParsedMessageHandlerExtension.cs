using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Extensions
{
    /// <summary>
    /// Handles an alert message once it is parsed.
    /// </summary>
    public interface IParsedMessageHandlerExtension
    {
        void HandleParsedMessage(IAlertMsg message);
    }
}
