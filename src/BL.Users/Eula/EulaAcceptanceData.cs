/*
 * Marks a policy acceptance record as an EULA acceptance by overriding the base type's
 * acceptance-type property with the Eula value.
 */
using BL.Users.PoliciesAcceptance;
using WeR.Infrastructure.Interfaces.Eula;
using WeR.Infrastructure.Interfaces.PoliciesAcceptance;

namespace BL.Users.Eula
{
  public class EulaAcceptanceData : PolicyAcceptanceDataBase, IEulaAcceptanceData
  {
    public override PoliciesAcceptanceTypesEnum PoliciesAcceptanceType => PoliciesAcceptanceTypesEnum.Eula;
  }
}
