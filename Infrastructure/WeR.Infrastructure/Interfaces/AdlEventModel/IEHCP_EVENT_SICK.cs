/*
 * Adds no members to IEHCP_EVENT_MANUAL; only its type sets it apart.
 */
namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    public interface IEHCP_EVENT_SICK : IEHCP_EVENT_MANUAL
    {
    }
}
