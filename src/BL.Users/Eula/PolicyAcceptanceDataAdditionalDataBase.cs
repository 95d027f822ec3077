using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Interfaces.Eula;

namespace BL.Users.Eula
{
    /// <summary>
    /// Template for client-specific acceptance data. Subclasses choose which parameters are
    /// exported, loaded back and compared.
    /// </summary>
    public abstract class PolicyAcceptanceDataAdditionalDataBase : IPolicyAcceptanceDataAdditionalData
    {
        /// <summary>
        /// Gets the acceptance client type.
        /// </summary>
        /// <value>
        /// The acceptance client type.
        /// </value>
        [JsonIgnore]
        public abstract PolicyClientAcceptanceTypesEnum AcceptanceClientType { get; }

        /// <summary>
        /// Fills the acceptance parameter dto collection.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        protected abstract void FillAcceptanceParameterDtoCollection(PolicyAcceptanceDataAdditionalDataParameterDtoCollection parameters);

        /// <summary>
        /// Converts to policyacceptancedtocollection.
        /// </summary>
        /// <returns></returns>
        public PolicyAcceptanceDataAdditionalDataParameterDtoCollection ToPolicyAcceptanceDtoCollection()
        {
            // Built fresh on each call, so changes to the returned collection do not affect this
            // instance.
            var result = new PolicyAcceptanceDataAdditionalDataParameterDtoCollection();
            FillAcceptanceParameterDtoCollection(result);
            return result;
        }


        /// <summary>
        /// Loads from.
        /// </summary>
        /// <param name="additionalDataParameterDtoCollection">The additional data parameter dto collection.</param>
        public abstract void LoadFrom(PolicyAcceptanceDataAdditionalDataParameterDtoCollection additionalDataParameterDtoCollection);

        /// <summary>
        /// Fills the parameters to check match list.
        /// </summary>
        /// <param name="parametersList">The parameters list.</param>
        protected abstract void FillParametersToCheckMatchList(List<PolicyAcceptanceDataAdditionalDataParameterTypesEnum> parametersList);


        /// <summary>
        /// Determines whether the parameters of this instance match those of the specified collection.
        /// </summary>
        /// <param name="additionalDataParameterDtoCollection">The additional data parameter dto collection.</param>
        /// <returns>
        ///   <c>true</c> if [is parameters match] [the specified additional data parameter dto collection]; otherwise, <c>false</c>.
        /// </returns>
        public bool CheckIsParametersMatch(PolicyAcceptanceDataAdditionalDataParameterDtoCollection additionalDataParameterDtoCollection)
        {
            // Only the keys that the subclass lists are compared. Extra keys in the other
            // collection are ignored.
            var parametersToMatch = GetParametersToCheckMatch();

            foreach (var dataParameterDtoCurrent in ToPolicyAcceptanceDtoCollection().Where(o => parametersToMatch.Contains(o.Key)))
            {
                var existingDtoParameter = additionalDataParameterDtoCollection.FirstOrDefault(o => o.Key == dataParameterDtoCurrent.Key);
                // A listed key that is missing from the other collection counts as a mismatch.
                if (existingDtoParameter == null)
                {
                    return false;
                }

                if (dataParameterDtoCurrent.Value != existingDtoParameter.Value)
                {
                    return false;
                }
            }
            // Also true when nothing is listed, or when this instance exports none of the listed
            // keys.
            return true;
        }

        private List<PolicyAcceptanceDataAdditionalDataParameterTypesEnum> GetParametersToCheckMatch()
        {
            var result = new List<PolicyAcceptanceDataAdditionalDataParameterTypesEnum>();
            FillParametersToCheckMatchList(result);
            return result;
        }
    }
}
