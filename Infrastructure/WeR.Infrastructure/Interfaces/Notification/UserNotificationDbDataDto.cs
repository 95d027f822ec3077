namespace WeR.Infrastructure.Interfaces.Notification
{
    /// <summary>
    /// The resident and vendor that a panel's notifications name.
    /// </summary>
    public class UserNotificationDbDataDto
    {
        public NotificationResidentDataDto Resident { get; set; } = new NotificationResidentDataDto();
        public NotificationVendorDataDto Vendor { get; set; } = new NotificationVendorDataDto();

        public string GetPatientName()
        {
            return $"{Resident.FirstName} {Resident.LastName}".Trim();
        }

        /// <summary>
        /// The vendor's name in the given culture, else its default name.
        /// </summary>
        public string GetVendName(string cultureName)
        {
            return cultureName != null && Vendor.NamesByCulture.TryGetValue(cultureName, out var name) && !string.IsNullOrEmpty(name)
                ? name
                : Vendor.Name ?? string.Empty;
        }
    }
}
