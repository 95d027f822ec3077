/*
 * Implements the service package validator by returning string.Empty from both Validate overloads
 * without inspecting the panel, action or package id. Each call logs its entry and exit at debug
 * level.
 */
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.Logging;

namespace BL.Devices
{
    public class ServicePackagesValidatorEmpty : IServicePackagesValidator
    {
        /// <summary>
        /// The logger is tagged with this type and the Devices logical unit.
        /// </summary>
        private readonly Logger _logger = new Logger(typeof(ServicePackagesValidatorEmpty), WeRLogicalUnit.Devices);

        public string Validate(int panelId, IServicePackageAction action)
        {
            _logger.DebugMethodEntrance("Validate", panelId, action);
            // The result is fixed, so the logged arguments are the only trace of a call.
            var result = string.Empty;
            _logger.DebugMethodExit("Validate", panelId, action);
            return result;
        }

        public string Validate(int panelId, int targetPackageId)
        {
            _logger.DebugMethodEntrance("Validate", panelId, targetPackageId);
            var result = string.Empty;
            _logger.DebugMethodExit("Validate", panelId, targetPackageId);
            return result;
        }
    }
}
