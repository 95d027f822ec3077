/*
 * Parameters for loading the alert-template e-mail settings; unlike the transmitter parameters,
 * they carry only their kind and no subscriber id.
 */
namespace WeR.Infrastructure.Configuration.Email
{
    public class EmailServiceConfigurationLoadingParametersAlertTemplate : EmailServiceConfigurationLoadingParametersBase
    {
        public override EmailServiceConfigurationLoadingTypeEnum LoadingType => EmailServiceConfigurationLoadingTypeEnum.AlertTemplate;
    }
}
