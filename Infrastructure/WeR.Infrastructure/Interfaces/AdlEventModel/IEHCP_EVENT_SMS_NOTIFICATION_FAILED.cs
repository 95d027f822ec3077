/*
 * Adds no members to IEHCP_EVENT_NOTIFICATION_FAILED; only its type sets it apart.
 */
namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    public interface IEHCP_EVENT_SMS_NOTIFICATION_FAILED : IEHCP_EVENT_NOTIFICATION_FAILED
    {
    }
}
