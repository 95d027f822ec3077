namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// A new mobile phone number could not be provisioned.
    /// </summary>
    public interface IEHCP_Mobile_Phone_Number_Provisioning_Fail : IEHCP_EVENT_MESSAGE
    {
        string NewPhoneNumber { get; set; }
    }
}
