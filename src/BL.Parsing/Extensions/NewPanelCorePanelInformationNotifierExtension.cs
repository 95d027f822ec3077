/*
 * Creates a panel record from the incoming core panel information when no panel exists for its
 * account, and leaves known accounts as they are. It reports Order 1.
 */
using WeR.Infrastructure.Infrastructure.Filters.MethodsLog;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.AdlEventModel;
using WeR.Infrastructure.Interfaces.Extensions;
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Log.NLogLogger;

namespace BL.Parsing.Extensions;

public class NewPanelCorePanelInformationNotifierExtension: ICorePanelInformationNotifierExtension
{
    private readonly IPanelsDataManagerAdl _panelsDataManagerAdl = IocManager.Instance.Resolve<IPanelsDataManagerAdl>();


    public int Order => 1;


    [LogMethodsAspectIn]
    [UnitExceptionHandlerFilter]
    public void OnPanelMessageArrived(ICorePanelInformation panelInfo)
    {
        if (!_panelsDataManagerAdl.IsPanelExists(panelInfo.Account))
        {
            _panelsDataManagerAdl.CreatePanel(panelInfo);
        }
    }
}
