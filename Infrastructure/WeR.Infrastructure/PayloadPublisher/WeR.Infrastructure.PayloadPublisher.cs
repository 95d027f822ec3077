// Types of WeR.Infrastructure.PayloadPublisher that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.PayloadPublisher
{
    public interface IPayloadPublisher
    {
    }
}
