// Types of BL.Protocols.CRC that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Api;

namespace BL.Protocols.CRC
{
    public class CrcLib : ICrcLib
    {
    }

    public class UnverifiedCrcLib : ICrcValidator
    {
    }

    public class VerifiedCrcLib : ICrcValidator
    {
    }
}
