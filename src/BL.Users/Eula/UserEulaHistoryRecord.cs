using System;
using WeR.Infrastructure.Interfaces.Eula;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace BL.Users.Eula
{
    /// <summary>
    /// Represents a user accepted EULA history record.
    /// </summary>
    public class UserEulaHistoryRecord : UserPolicyAcceptanceHistoryRecord, IUserEulaHistoryRecord
    {
        #region Attributes
        /// <summary>
        /// Plain stored values with no format check. The acceptance type is fixed to Eula through
        /// the override below.
        /// </summary>
        private string _version;
        private string _link;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the acceptance type.
        /// </summary>
        protected override PoliciesAcceptanceTypesEnum GetPoliciesAcceptanceType() => PoliciesAcceptanceTypesEnum.Eula;

        #region IUserEulaHistoryRecord
        /// <summary>
        /// Gets or sets the EULA version.
        /// </summary>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Gets or sets the link to the EULA document used at time of acceptance.
        /// </summary>
        public string Link
        {
            get { return _link; }
            set { _link = value; }
        }
        #endregion
        #endregion
    }
}
