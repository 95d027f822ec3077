// Types of WeR.Infrastructure.States that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.MobileApplication;

namespace WeR.Infrastructure.States
{
    public class MobileApplicationNotifiedState : IMobileApplicationNotifiedState
    {
    }
}
