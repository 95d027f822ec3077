/*
 * The kind that each loading-parameters subclass reports through LoadingType.
 */
namespace WeR.Infrastructure.Configuration.Email
{
    public enum EmailServiceConfigurationLoadingTypeEnum
    {
        AlertTemplate,
        EmailTransmitter
    }
}
