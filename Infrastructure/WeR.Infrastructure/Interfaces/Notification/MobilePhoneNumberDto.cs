namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// A mobile phone number: as entered, in national form and in E.164 form.
    /// </summary>
    public class MobilePhoneNumberDto
    {
        public string CountryCode { get; set; }
        public string PhoneNumber { get; set; }
        public string NationalNumber { get; set; }
        public string E164FormatNumber { get; set; }
    }
}
