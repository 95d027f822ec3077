/*
 * Adds no members to IEHCP_EVENT_MANUAL; only its type sets it apart.
 */
namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    public interface IEHCP_EVENT_TECH_DEVICE : IEHCP_EVENT_MANUAL
    {
    }
}
