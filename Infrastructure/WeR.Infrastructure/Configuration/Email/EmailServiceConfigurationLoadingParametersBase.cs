namespace WeR.Infrastructure.Configuration.Email
{
    /// <summary>
    /// Which e-mail configuration a sender loads.
    /// </summary>
    public abstract class EmailServiceConfigurationLoadingParametersBase
    {
        public abstract EmailServiceConfigurationLoadingTypeEnum LoadingType { get; }
    }
}
