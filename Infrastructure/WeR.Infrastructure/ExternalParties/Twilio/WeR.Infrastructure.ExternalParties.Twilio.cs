// Types of WeR.Infrastructure.ExternalParties.Twilio that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.ExternalParty.Twilio;

namespace WeR.Infrastructure.ExternalParties.Twilio
{
    public class TwilioHandler : ITwilioHandler
    {
    }
}
