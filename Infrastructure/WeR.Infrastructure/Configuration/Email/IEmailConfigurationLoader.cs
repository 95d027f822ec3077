namespace WeR.Infrastructure.Configuration.Email
{
    /// <summary>
    /// Loads the SMTP settings of an e-mail sending.
    /// </summary>
    public interface IEmailConfigurationLoader
    {
        EmailServiceConfigurationDto LoadBy<TLoadingParameters>(TLoadingParameters configurationLoadingType)
            where TLoadingParameters : EmailServiceConfigurationLoadingParametersBase;
    }
}
