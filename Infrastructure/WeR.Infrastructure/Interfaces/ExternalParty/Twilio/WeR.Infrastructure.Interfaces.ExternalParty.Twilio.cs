// Types of WeR.Infrastructure.Interfaces.ExternalParty.Twilio that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.ExternalParty.Twilio
{
    public interface ITwilioHandler
    {
    }
}
