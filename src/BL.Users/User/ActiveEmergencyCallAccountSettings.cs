/*
 * Stores one account-level flag, AllowModifications, for the IActiveEmergencyCallAccountSettings
 * interface, with no logic beyond getting and setting it.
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
    public class ActiveEmergencyCallAccountSettings : IActiveEmergencyCallAccountSettings
    {
        #region private members
        /// <summary>
        /// Defaults to false until set; under [Serializable], field serialization keys on this
        /// name.
        /// </summary>
        private bool _allowModifications;
        #endregion

        #region public properties
        public bool AllowModifications { get => _allowModifications; set => _allowModifications = value; }
        #endregion

    }
}
