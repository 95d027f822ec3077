// Types of BL.Parsing.PanelInformation.Ext that nothing but a CoreIocInstaller registration names.
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace BL.Parsing.PanelInformation.Ext
{
    /// <summary>
    /// Declares no members of its own, and neither do the four classes that follow; each one
    /// differs from the others only by its name.
    /// </summary>
    public class GsmCommunicationStatusInformationEventHandlingNotifyExt : IAdlEventHandlingNotifyExt
    {
    }

    /// <summary>
    /// The End and Start classes each come in two variants, EventHandling and SetInstallState.
    /// </summary>
    public class PanelTestModeEndStatusEventHandlingNotifyExt : IAdlEventHandlingNotifyExt
    {
    }

    public class PanelTestModeEndStatusSetInstallStateNotifyExt : IAdlEventHandlingNotifyExt
    {
    }

    public class PanelTestModeStartStatusEventHandlingNotifyExt : IAdlEventHandlingNotifyExt
    {
    }

    public class PanelTestModeStartStatusSetInstallStateNotifyExt : IAdlEventHandlingNotifyExt
    {
    }
}
