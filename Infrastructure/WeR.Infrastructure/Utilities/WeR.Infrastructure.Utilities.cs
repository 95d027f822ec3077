// Types of WeR.Infrastructure.Utilities that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces;

namespace WeR.Infrastructure.Utilities
{
    /// <summary>
    /// Has no members of its own; it is registered only as IAntiXssPolicy.
    /// </summary>
    public class AntiXssPolicy : IAntiXssPolicy
    {
    }
}
