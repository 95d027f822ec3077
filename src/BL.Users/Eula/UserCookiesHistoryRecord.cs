/*
 * Marks a policy acceptance history record as the cookies kind by fixing its acceptance type.
 */
using WeR.Infrastructure.Interfaces.Eula;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace BL.Users.Eula
{
    [Aspects.OrionSerializable]
    public class UserCookiesHistoryRecord : UserPolicyAcceptanceHistoryRecord, IUserCookiesHistoryRecord
    {
        /// <summary>
        /// Every read of PoliciesAcceptanceType on this record yields Cookies.
        /// </summary>
        protected override PoliciesAcceptanceTypesEnum GetPoliciesAcceptanceType()
        {
            return PoliciesAcceptanceTypesEnum.Cookies;
        }
    }
}
