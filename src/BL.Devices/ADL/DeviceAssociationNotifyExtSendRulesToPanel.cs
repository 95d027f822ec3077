/*
 * Reacts to an updated device association by having the injected ADL rules handler save rules for
 * the given account; the device argument goes unused.
 */
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Policies.Adl.Rules;

namespace BL.Devices.ADL;

public class DeviceAssociationNotifyExtSendRulesToPanel : IDeviceAssociationNotifyExt
{
    private readonly IAdlRulesHandler _rulesHandler;
    
    public DeviceAssociationNotifyExtSendRulesToPanel(IAdlRulesHandler rulesHandler)
    {
        _rulesHandler = rulesHandler;
    }
    
    public void OnDeviceAssociationUpdated(IDeviceAdl device, string account)
    {
        // Rules are saved per account, not per device.
        _rulesHandler.SaveRulesForAccount(account);
    }
}
