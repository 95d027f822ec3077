/*
 * Additional data for a mobile application client, carrying that application's identifier.
 */
namespace WeR.Infrastructure.Interfaces.Eula
{
    public interface IPolicyAcceptanceDataAdditionalDataMobileApplication : IPolicyAcceptanceDataAdditionalData
    {
        string MobileApplicationIdentifier { get; set; }
    }
}
