/*
 * Holds the stored data for the monitoring handler's nested alert types, AlertPreference and
 * Alert. Each property shown reads and writes one field directly, with no checks or side effects.
 */
using System;
using WeR.Infrastructure.Interfaces.Monitoring;

namespace BL.Users.Monitoring;

public partial class MonitoringHanlder : IMonitoringHanlder
{
    private partial class AlertPreference
    {
        /// <summary>
        /// Any enum value, including one outside the defined members, is stored as given.
        /// </summary>
        public LORRITOR.Zeus.Core.Model.Enums.AlertTypes AlertType
        {
            get { return alertType; }
            set { alertType = value; }
        }

        /// <summary>
        /// Flag for whether this preference has been dealt with.
        /// </summary>
        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }
    }


    private partial class Alert
    {
        /// <summary>
        /// Read and written through iAlrtId.
        /// </summary>
        private int alertId;
        private int patientId;
        private int carePlanId;
        private int alertQueueId;
        private int alertGroupId;
        /// <summary>
        /// The integer alertType and the enum alertEventType are separate fields; nothing here
        /// keeps them in step.
        /// </summary>
        private int alertType;
        private WeR.Infrastructure.Enums.AdlEventModel.E_AlertType alertEventType;
        private string alertTypeText;
        private int alertState;
        private DateTime alertDate;
        private string alertDescription;
        private string param1;
        private string param2;
        private string param3;
        private int alertSessionId;
        private int subStatusGroupId;
        private string closeCode;
        private string alertInfo;
        private string closingUser;
        private LocationDetails location;
        /// <summary>
        /// Unlike the other integer fields, these are nullable, so a missing value is not the same
        /// as zero.
        /// </summary>
        private int? eventCode;
        private int? baseDeviceTypeId;
        private string senderId;

        public int iAlrtId
        {
            get { return alertId; }
            set { alertId = value; }
        }

        public int iPatientId
        {
            get { return patientId; }
            set { patientId = value; }
        }

        public int CarePlanId
        {
            get { return carePlanId; }
            set { carePlanId = value; }
        }

        /// <summary>
        /// Exposes alertQueueId, which is separate from alertId and alertGroupId.
        /// </summary>
        public int iAlrtQId
        {
            get { return alertQueueId; }
            set { alertQueueId = value; }
        }
    }
}
