/*
 * Resolves which emergency-call phone number applies to a user from three settings objects. When
 * the user's settings enable calls, the user's phone number type picks either the vendor's number
 * or the user's custom number. The getter writes that choice into a backing field, which the
 * setter can also fill.
 */
using System;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Interfaces.Settings.Adl;
using WeR.Infrastructure.Interfaces.Users;

namespace BL.Users.User;
public class UserServicePackageSettings : IUserServicePackageSettings
{
    private IActiveEmergencyCallUserSettings userEmergencyCallSettings;
    private IActiveEmergencyCallVendorSettings vendorEmergencyCallSettings;
    private IActiveEmergencyCallAccountSettings accountEmergencyCallSettings;

    public IActiveEmergencyCallUserSettings UserEmergencyCallSettings { get => userEmergencyCallSettings; set => userEmergencyCallSettings = value; }
    public IActiveEmergencyCallVendorSettings VendorEmergencyCallSettings { get => vendorEmergencyCallSettings; set => vendorEmergencyCallSettings = value; }
    public IActiveEmergencyCallAccountSettings AccountEmergencyCallSettings { get => accountEmergencyCallSettings; set => accountEmergencyCallSettings = value; }

    /// <summary>
    /// Starts empty and is overwritten by the setter or by any getter call that resolves a vendor
    /// or custom number.
    /// </summary>
    private string activeEmergencyCallNumberOrDefault = String.Empty;

    public string ActiveEmergencyCallNumberOrDefault
    {
        get
        {
            // UserEmergencyCallSettings is read without a null check, so it must be assigned
            // first. The same holds for VendorEmergencyCallSettings when the type is Vendor.
            if (UserEmergencyCallSettings.EnableCall)
            {
                switch (UserEmergencyCallSettings.PhoneNumberType)
                {
                    case EmergencyPhoneNumberTypes.Vendor:
                        activeEmergencyCallNumberOrDefault = VendorEmergencyCallSettings.PhoneNumber;
                        break;

                    case EmergencyPhoneNumberTypes.Custom:
                        activeEmergencyCallNumberOrDefault = UserEmergencyCallSettings.CustomPhoneNumber;
                        break;
                }
            }
            // If calls are disabled or the type matches neither case, the last stored value is
            // returned, possibly a number resolved earlier.
            return activeEmergencyCallNumberOrDefault;
        }
        set => activeEmergencyCallNumberOrDefault = value;
    }
}
