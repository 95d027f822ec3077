// Types of ServiceBroker.Infrastructure.Interfaces.Payloads that nothing but a CoreIocInstaller registration names.
namespace ServiceBroker.Infrastructure.Interfaces.Payloads
{
    /// <summary>
    /// Like every interface below, this declares no members and does not extend
    /// IServerMessagePayload. So a value typed only by one of these interfaces has no Header. It
    /// also cannot be passed where an IServerMessagePayload is expected without a cast.
    /// </summary>
    public interface IActivitiesByteServerMessagePayload
    {
    }

    public interface ICaregiverGroupsServerMessagePayload
    {
    }

    public interface ICommandSendingToPanelMessagePayload
    {
    }

    public interface IHeartBeatServerMessagePayload
    {
    }

    public interface IModifyPanelTimeZoneDataCommandPayload
    {
    }

    public interface IPanelCommandManagerServerMessagePayload
    {
    }

    public interface IPostponedServerMessagePayload
    {
    }

    public interface IPushConfigFileGenerationServerMessagePayload
    {
    }

    public interface IPushConfigPanelGroupsServerMessagePayload
    {
    }

    public interface IPushConfigPanelStateServerMessagePayload
    {
    }
}
