namespace WeR.Infrastructure.Interfaces.ServerEvent
{
    /// <summary>
    /// The affiliated alarm centre could not be given a paired device's new mobile phone number.
    /// </summary>
    public interface IMobilePhoneNumberProvisioningFail : IServerEvent
    {
        string NewPhoneNumber { get; set; }
    }
}
