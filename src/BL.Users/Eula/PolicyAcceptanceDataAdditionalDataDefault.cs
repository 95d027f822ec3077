using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Eula;

namespace BL.Users.Eula
{
    /// <summary>
    /// Carries no parameters. It exports nothing and compares nothing, so CheckIsParametersMatch is
    /// true for any collection.
    /// </summary>
    public class PolicyAcceptanceDataAdditionalDataDefault : PolicyAcceptanceDataAdditionalDataBase, IPolicyAcceptanceDataAdditionalDataDefault
    {
        /// <summary>
        /// Gets the acceptance client type.
        /// </summary>
        /// <value>
        /// The acceptance client type.
        /// </value>
        public override PolicyClientAcceptanceTypesEnum AcceptanceClientType => PolicyClientAcceptanceTypesEnum.Default;

        /// <summary>
        /// Fills the acceptance parameter dto collection.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        protected override void FillAcceptanceParameterDtoCollection(PolicyAcceptanceDataAdditionalDataParameterDtoCollection parameters)
        {
        }

        /// <summary>
        /// Loads from.
        /// </summary>
        /// <param name="additionalDataParameterDtoCollection">The additional data parameter dto collection.</param>
        public override void LoadFrom(PolicyAcceptanceDataAdditionalDataParameterDtoCollection additionalDataParameterDtoCollection)
        {
        }

        /// <summary>Fills the parameters to check match list.</summary>
        /// <param name="parametersList">The parameters list.</param>
        protected override void FillParametersToCheckMatchList(List<PolicyAcceptanceDataAdditionalDataParameterTypesEnum> parametersList)
        {
        }
    }
}
