/*
 * Holds a flat set of string values for one alert email, with no logic of its own. Every property
 * carries the PostSharp Log aspect, so calls to each getter and setter pass through that logging.
 */
using System.Xml.Serialization;
using PostSharp.Patterns.Diagnostics;

namespace BL.Notifications.AlertNotificationMessages
{
    /// <summary>
    /// Declared with no access modifier, so the class is internal and only code in its own assembly
    /// can use it.
    /// </summary>
    class EmailData
    {
        [Log]
        public string Subject { get; set; }
        [Log]
        public string SVendNm { get; set; }

        [Log]
        public string SUser { get; set; }
        [Log]
        public string Address { get; set; }
        [Log]
        public string PhoneAtHome { get; set; }
        [Log]
        public string SAlertName { get; set; }
        /// <summary>
        /// Kept as a string, so whoever sets it decides the date format.
        /// </summary>
        [Log]
        public string Timestamp { get; set; }

        [Log]
        public string SSeverity { get; set; }
        [Log]
        public string AtHome { get; set; }

        [Log]
        public string SlastLoc { get; set; }
        [Log]
        public string SLocation { get; set; }
       
        [Log]
        public string SAppLink { get; set; }

        [Log]
        public string sDeviceLabel { get; set; }
        [Log]
        public string EmailSProvider { get; set; }
        [Log]
        public string SAccount { get; set; }
        [Log]
        public string SMobileNumber { get; set; }
       
       
    }
}
