namespace WeR.Infrastructure.Configuration.Email
{
    /// <summary>
    /// Loads the SMTP settings of an event-uploader subscriber's e-mail transmitter.
    /// </summary>
    public class EmailServiceConfigurationLoadingParametersEmailTransmitter : EmailServiceConfigurationLoadingParametersBase
    {
        public override EmailServiceConfigurationLoadingTypeEnum LoadingType => EmailServiceConfigurationLoadingTypeEnum.EmailTransmitter;
        public string SubscriberId { get; set; }
    }
}
