/*
 * Stores per-user emergency call settings for IActiveEmergencyCallUserSettings: whether the call
 * is enabled, which phone number type applies, and a custom number, each through a plain get/set
 * property.
 */
using PostSharp.Aspects;
using System;
using WeR.Infrastructure.Enums.User;
using WeR.Infrastructure.Interfaces;
using WeR.Infrastructure.Interfaces.Users;
using WeR.Infrastructure.Messages.Security;

namespace BL.Users.User
{
    [Serializable]
    public class ActiveEmergencyCallUserSettings : IActiveEmergencyCallUserSettings
    {
        #region private members
        private bool _enableCall;
        private EmergencyPhoneNumberTypes _phoneNumberType;
        /// <summary>
        /// Null until set; the setter stores any string, including null or empty, without checking
        /// it against PhoneNumberType.
        /// </summary>
        private string _customPhoneNumber;
        #endregion

        #region public properties
        public bool EnableCall { get => _enableCall; set => _enableCall = value; }
        public EmergencyPhoneNumberTypes PhoneNumberType { get => _phoneNumberType; set => _phoneNumberType = value; }
        public string CustomPhoneNumber { get => _customPhoneNumber; set => _customPhoneNumber = value; }

        #endregion

    }
}
