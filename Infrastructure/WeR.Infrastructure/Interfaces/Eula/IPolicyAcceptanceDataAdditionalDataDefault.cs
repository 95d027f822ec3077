/*
 * Additional data for the Default client kind; it adds no members to the base.
 */
namespace WeR.Infrastructure.Interfaces.Eula
{
    public interface IPolicyAcceptanceDataAdditionalDataDefault : IPolicyAcceptanceDataAdditionalData
    {
    }
}
