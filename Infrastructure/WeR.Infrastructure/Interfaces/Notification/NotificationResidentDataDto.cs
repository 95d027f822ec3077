/*
 * Carries the resident details a panel's notifications name; GetPatientName in
 * UserNotificationDbDataDto joins FirstName and LastName.
 */
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.Notification
{
    public class NotificationResidentDataDto
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string HomePhoneNumber { get; set; }
        public string Address { get; set; }
        public GenderType Gender { get; set; }
    }
}
