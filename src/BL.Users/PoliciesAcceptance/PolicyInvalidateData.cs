/*
 * Carries the inputs for invalidating a user's acceptance of a policy type: a user object, the
 * policy type and a user id, all held as freely settable properties.
 */
namespace BL.Users.PoliciesAcceptance
{
    using LORRITOR.Zeus.Core.Model;

    using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
    using WeR.Infrastructure.Interfaces.Users;

    public class PolicyInvalidateData : IPolicyInvalidateData
    {
        private IBaseAdlUser user;
        private PoliciesAcceptanceTypesEnum policyType;
        private int userId;

        public IBaseAdlUser User
        {
            get { return this.user; }
            set { this.user= value; }
        }

        public PoliciesAcceptanceTypesEnum PolicyType
        {
            get { return this.policyType; }
            set { this.policyType = value; }
        }

        /// <summary>
        /// Stored separately from User; nothing here keeps the two consistent, and it defaults to
        /// zero when unset.
        /// </summary>
        public int UserId
        {
            get { return this.userId; }
            set { this.userId = value; }
        }
    }
}
