// Types of WeR.Infrastructure.Interfaces.Policies that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.Interfaces.Policies
{
    public interface IConfigurationPoliciesDataAccess
    {
    }
}
