/*
 * Adds only a registration name to what PayloadNotSupportedConsumer already does.
 */
using BL.ServiceBroker.Consumer;

namespace BL.Maintenance.MaintenanceJobs
{
    public class MaintenanceJobConsumer : PayloadNotSupportedConsumer
    {
        public const string RegistrationName = "MaintenanceJobConsumer";
    }
}
