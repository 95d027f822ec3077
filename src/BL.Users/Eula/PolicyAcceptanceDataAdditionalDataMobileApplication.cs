using System;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Eula;

namespace BL.Users.Eula
{
    /// <summary>
    /// Represents the additional data of an EULA accepted by a user using a Mobile Application.
    /// </summary>
    public class PolicyAcceptanceDataAdditionalDataMobileApplication : PolicyAcceptanceDataAdditionalDataBase, IPolicyAcceptanceDataAdditionalDataMobileApplication
    {
        #region Attributes
        /// <summary>
        /// Exported, loaded back and compared under the MobileApplicationIdentifier key.
        /// </summary>
        private string _mobileApplicationIdentifier;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the client type of the acceptance.
        /// </summary>
        public override PolicyClientAcceptanceTypesEnum AcceptanceClientType => PolicyClientAcceptanceTypesEnum.MobileApplication;

        #region IPolicyAcceptanceDataAdditionalDataMobileApplication
        /// <summary>
        /// Gets the identifier of the Mobile Application that accepted the EULA.
        /// </summary>
        public string MobileApplicationIdentifier
        {
            get { return _mobileApplicationIdentifier; }
            set { _mobileApplicationIdentifier = value; }
        }
        #endregion
        #endregion

        #region Methods
        /// <summary>
        /// Populates a collection of <see cref="PolicyAcceptanceDataAdditionalDataParameterDto" /> with <see cref="PolicyAcceptanceDataAdditionalDataBase" /> properties values.
        /// </summary>
        /// <param name="parameters">The <see cref="PolicyAcceptanceDataAdditionalDataParameterDto" /> collection to populate.</param>
        protected override void FillAcceptanceParameterDtoCollection(PolicyAcceptanceDataAdditionalDataParameterDtoCollection parameters)
        {
            // A null identifier is still added as an entry, so the key is always present in the
            // export.
            parameters.Add(new PolicyAcceptanceDataAdditionalDataParameterDto(PolicyAcceptanceDataAdditionalDataParameterTypesEnum.MobileApplicationIdentifier, MobileApplicationIdentifier));
        }

        /// <summary>
        /// Populates the object.
        /// </summary>
        /// <param name="additionalDataParameterDtoCollection">The collection from which to populate the object.</param>
        public override void LoadFrom(PolicyAcceptanceDataAdditionalDataParameterDtoCollection additionalDataParameterDtoCollection)
        {
            // Expects an entry with this key. Otherwise Find yields no entry and reading Value
            // fails.
            this.MobileApplicationIdentifier = additionalDataParameterDtoCollection.Find(o => o.Key.Equals(PolicyAcceptanceDataAdditionalDataParameterTypesEnum.MobileApplicationIdentifier)).Value;
        }

        /// <summary>
        /// Populates a list of <see cref="PolicyAcceptanceDataAdditionalDataParameterDto" /> types with specific values used to check matches with other <see cref="PolicyAcceptanceDataAdditionalDataBase" /> objects.
        /// </summary>
        /// <param name="parametersList">The <see cref="PolicyAcceptanceDataAdditionalDataParameterDto" /> list to populate.</param>
        protected override void FillParametersToCheckMatchList(List<PolicyAcceptanceDataAdditionalDataParameterTypesEnum> parametersList)
        {
            // Acceptances match only when the mobile application identifiers are equal.
            parametersList.Add(PolicyAcceptanceDataAdditionalDataParameterTypesEnum.MobileApplicationIdentifier);
        }
        #endregion
    }
}
