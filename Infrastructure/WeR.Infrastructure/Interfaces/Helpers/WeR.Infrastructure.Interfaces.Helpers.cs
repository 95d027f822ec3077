// Types of WeR.Infrastructure.Interfaces.Helpers that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Helpers;

namespace WeR.Infrastructure.Interfaces.Helpers
{
    public interface IRulesConfigsetProvider
    {
    }

    public class RulesConfigsetProvider : IRulesConfigsetProvider
    {
    }
}
