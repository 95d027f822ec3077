/*
 * Policy-acceptance record for the cookies policy: the constructor sets Version to an empty
 * string, and the type always reports CookiesPolicyAcceptance as its acceptance type.
 */
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;
using WeR.Infrastructure.Converters;
using Newtonsoft.Json;

namespace BL.Users.PoliciesAcceptance
{
    public class CookiesAcceptanceData : PolicyAcceptanceDataBase, ICookiesAcceptanceData
    {
        public CookiesAcceptanceData()
        {
            this.Version = string.Empty;
        }

        public override PoliciesAcceptanceTypesEnum PoliciesAcceptanceType
        {
            get
            {
                return PoliciesAcceptanceTypesEnum.CookiesPolicyAcceptance;
            }
        }
    }
}
