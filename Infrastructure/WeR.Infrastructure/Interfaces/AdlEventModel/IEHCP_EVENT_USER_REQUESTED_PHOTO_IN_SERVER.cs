/*
 * Adds no members to IEHCP_EVENT_PHOTO_IN_SERVER; it carries the same Links and only its type sets
 * it apart.
 */
namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    public interface IEHCP_EVENT_USER_REQUESTED_PHOTO_IN_SERVER : IEHCP_EVENT_PHOTO_IN_SERVER
    {
    }
}
