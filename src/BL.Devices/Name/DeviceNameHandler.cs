/*
 * Assigns display labels to devices being updated. Each label is a localized name for the device's
 * activity type, with a number added when more than one device of that type would exist.
 * SetDeviceLabels groups the devices by activity type and reads language and vendor from the
 * account's first admin user. It gets each base name from GetDeviceLabel, then searches for a
 * numbered label that no existing device or device in the update list already uses.
 */
using PostSharp.Patterns.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Devices;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.Resources;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Devices.Name
{
    public class DeviceNameHandler : IDeviceNameHandler
    {
        private const int LanguageIdDefault = 1;

        private readonly IUsersHandler _usersHandler;
        private readonly IResourceLocalizedDataAccess _resourceLocalizedDataAccess;

        public DeviceNameHandler(
            IUsersHandler usersHandler,
            IResourceLocalizedDataAccess resourceLocalizedDataAccess)
        {
            _usersHandler = usersHandler;
            _resourceLocalizedDataAccess = resourceLocalizedDataAccess;
        }

        [Log(AttributeExclude = true)]
        public void SetDeviceLabels(string account, List<IDeviceAdl> existingDevicesToConsider, List<IDeviceAdl> devicesToUpdate)
        {
            try
            {
                var activityTypes = devicesToUpdate.Select(o => o).GroupBy(o => o.ActivityType).ToList();
                var labels = existingDevicesToConsider.Select(o => o.Label).ToList();
                var resources = _resourceLocalizedDataAccess.GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum.ActivityType);
                var user = _usersHandler.GetUsersForAccount(account, 0, new AdlUserRolesEnum[] { AdlUserRolesEnum.Admin }, null).FirstOrDefault();
                // With no admin user for the account, language falls back to 1 and vendorId stays
                // null.
                int languageId = user?.LanguageId ?? LanguageIdDefault;
                int? vendorId = user?.VendorId;
                foreach (var devicesByType in activityTypes)
                {
                    // Existing devices of this type set the starting number, so new devices
                    // continue after them.
                    var count = existingDevicesToConsider.Where(o => o.ActivityType == devicesByType.Key).Count();
                    int suffix = 1;
                    foreach (var deviceToUpdate in devicesByType)
                    {
                        var label = GetDeviceLabel(resources, deviceToUpdate.ActivityType, languageId, vendorId);
                        // Numbering applies only when existing plus new devices of this type
                        // exceed one: 0 existing and 1 new gives the plain name, while 1 existing
                        // and 1 new starts at "Name 2".
                        if (count + devicesByType.Count() > 1)
                        {
                            while (true)
                            {
                                // With count 2 and suffix 1 this tries "Name 3", then "Name 4" if
                                // taken; suffix is not reset between devices of a group, so each
                                // device resumes from the last number tried.
                                var numberedLabel = $"{label} {count + suffix}";

                                // Matching ignores case and also checks every label now on
                                // devicesToUpdate, including labels assigned earlier in this loop.
                                if (!labels.Any(o => o != null && o.Equals(numberedLabel, StringComparison.InvariantCultureIgnoreCase))
                                    && !devicesToUpdate.Any(x => !string.IsNullOrEmpty(x.Label) && x.Label.Equals(numberedLabel, StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    deviceToUpdate.Label = numberedLabel;
                                    break;
                                }
                                suffix++;
                            }
                        }
                        else
                        {
                            deviceToUpdate.Label = label;
                        }
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
        }

        [Log(AttributeExclude = true)]
        private string GetDeviceLabel(
            ResourceLocalizedValueDtoCollection resources,
            ActvtTypes deviceAdlActivityType,
            int languageId,
            int? vendorId)
        {
            string label = default;
            try
            {
                // The enum name is both the resource key and the fallback label when no localized
                // resource exists.
                var nameKey = deviceAdlActivityType.ToString();
                var localized = resources.GetResource(nameKey, vendorId: vendorId, languageId: languageId);
                if (localized is null)
                {
                    label = nameKey;
                    return label;
                }
                
                label = localized.Value;
                return label;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
