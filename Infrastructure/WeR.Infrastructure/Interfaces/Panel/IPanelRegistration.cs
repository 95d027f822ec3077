/*
 * Checks by serial number whether a panel may be registered, and answers with a response code.
 */
using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Registration of panels.
    /// </summary>
    public interface IPanelRegistration
    {
        ResponseCode IsPanelReadyForRegistration(string panelSerialNumber);
    }
}
