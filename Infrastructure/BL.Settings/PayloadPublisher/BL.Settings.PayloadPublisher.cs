// Types of BL.Settings.PayloadPublisher that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.PayloadPublisher;

namespace BL.Settings.PayloadPublisher
{
    public class PayloadPublisher : IPayloadPublisher
    {
    }
}
