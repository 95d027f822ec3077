// Types of BL.PanelDetections.OutOfHome that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.PanelDetections.OutOfHome
{
    public class AdlRuleOutOfHome : IAdlRuleOutOfHome
    {
    }
}
