// Types of BL.Communications.Affiliated that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;

namespace BL.Communications.Affiliated
{
    public class AffiliatedRequestDispatcherCache : IAffiliatedRequestDispatcherCache
    {
    }
}
