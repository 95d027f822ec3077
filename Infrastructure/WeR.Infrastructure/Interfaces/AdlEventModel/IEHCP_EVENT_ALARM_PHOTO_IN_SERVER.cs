/*
 * The alarm case of a photo-in-server event; adds no members.
 */
namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    public interface IEHCP_EVENT_ALARM_PHOTO_IN_SERVER : IEHCP_EVENT_PHOTO_IN_SERVER
    {
    }
}
