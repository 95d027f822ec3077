/*
 * A vendor's names and service provider email.
 */
namespace WeR.Infrastructure.Interfaces.Notification
{
    public class NotificationVendorDataDto
    {
        public string Name { get; set; }
        /// <summary>
        /// Starts empty, so GetVendName's lookup needs no null check.
        /// </summary>
        public Dictionary<string, string> NamesByCulture { get; set; } = new Dictionary<string, string>();
        public string ServiceProviderEmail { get; set; }
    }
}
