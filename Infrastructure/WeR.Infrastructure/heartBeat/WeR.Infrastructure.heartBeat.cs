// Types of WeR.Infrastructure.heartBeat that nothing but a CoreIocInstaller registration names.
namespace WeR.Infrastructure.heartBeat
{
    /// <summary>
    /// Both have no members, so a resolved instance exposes nothing callable.
    /// </summary>
    public interface IHeartBeatHandler
    {
    }

    public interface IHeartBeatHandlerParameters
    {
    }
}
