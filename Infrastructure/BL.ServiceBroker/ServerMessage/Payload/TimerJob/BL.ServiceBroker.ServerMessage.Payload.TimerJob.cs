// Types of BL.ServiceBroker.ServerMessage.Payload.TimerJob that nothing but a CoreIocInstaller registration names.
using BL.ServiceBroker.ServerMessage.Payload.TimerJob;
using ServiceBroker.Infrastructure.Interfaces.Payloads;

namespace BL.ServiceBroker.ServerMessage.Payload.TimerJob
{
    /// <summary>
    /// Declares nothing and implements only the empty interface below.
    /// </summary>
    public class FtpManagerJobServerMessagePayload : IFtpManagerJobServerMessagePayload
    {
    }

    /// <summary>
    /// An empty interface with no base interface, so ServerMessagePayloadFactory.Build finds no
    /// IServerMessagePayload in a payload resolved for it and sets no header.
    /// </summary>
    public interface IFtpManagerJobServerMessagePayload
    {
    }

    public interface IMaintenanceJobServerMessagePayload
    {
    }

    public interface ITimerJobMessagePayload
    {
    }

    public class MaintenanceJobServerMessagePayload : IMaintenanceJobServerMessagePayload
    {
    }

    public class ModifyPanelTimeZoneDataCommandPayload : IModifyPanelTimeZoneDataCommandPayload
    {
    }

    /// <summary>
    /// Like the other classes here, it holds no data.
    /// </summary>
    public class TimerJobMessagePayload : ITimerJobMessagePayload
    {
    }
}
