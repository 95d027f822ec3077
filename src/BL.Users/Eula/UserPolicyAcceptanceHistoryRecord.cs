/*
 * Base for acceptance history records that stores an optional acceptance date and leaves the
 * acceptance type to each subclass.
 */
using System;
using WeR.Infrastructure.Interfaces.Eula;

namespace BL.Users.Eula
{
    [Aspects.OrionSerializable]
    public abstract class UserPolicyAcceptanceHistoryRecord : IUserPolicyAcceptanceHistoryRecord
    {
        private DateTime? acceptanceDate;

        public DateTime? AcceptanceDate { get => acceptanceDate; set => acceptanceDate = value; }

        protected abstract WeR.Infrastructure.Interfaces.PoliciesAcceptance.PoliciesAcceptanceTypesEnum GetPoliciesAcceptanceType();

        /// <summary>
        /// Computed from the subclass override on each read rather than stored, so it has no
        /// setter.
        /// </summary>
        public WeR.Infrastructure.Interfaces.PoliciesAcceptance.PoliciesAcceptanceTypesEnum PoliciesAcceptanceType { get => GetPoliciesAcceptanceType(); }
    }
}
