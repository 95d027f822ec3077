/*
 * Sets a per-type device cap and a user cap, and hands service package validation to an internal
 * validator, or to an empty one when no action is given.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.ServicePackages;
using WeR.Infrastructure.Entites;
   
namespace BL.Devices
{
    public class ServicePackagesValidator : IServicePackagesValidator
    {
        /// <summary>
        /// GetAvailableMaxDevices throws KeyNotFoundException for any device type not listed here;
        /// types mapped to 0 get a cap of zero.
        /// </summary>
        private static readonly IDictionary<DeviceType, int> AvailableMaxDevices = new Dictionary<DeviceType, int>
        {
            {DeviceType.Panel, 1},
            {DeviceType.PanelInternal, 0},
            {DeviceType.IPD500, 1},
            {DeviceType.IPCamera, 0}
        };

        private const int AvailableMaxUsers = 1;

        #region IServicePackagesValidator members

        public static int GetAvailableMaxUsers()
        {
            return AvailableMaxUsers;
        }

        public static int GetAvailableMaxDevices(DeviceType deviceType)
        {
            return AvailableMaxDevices[deviceType];
        }

        public string Validate(int panelId, IServicePackageAction action)
        {
            // A null action selects the empty validator, so the internal validator never receives
            // a null action from here.
            var validator = action == null
                ? (IServicePackagesValidator) new ServicePackagesValidatorEmpty()
                : new ServicePackagesValidatorInternal();

            return validator.Validate(panelId, action);
        }

        public string Validate(int panelId, int targetPackageId)
        {
            // Unlike the action overload, this one always uses the internal validator.
            var validator = new ServicePackagesValidatorInternal();

            return validator.Validate(panelId, targetPackageId);
        }
        
        #endregion
    }
}
