/*
 * Client data stored with a policy acceptance converts to and from a flat list of key/value
 * parameter DTOs, and can be compared with a stored list.
 */
namespace WeR.Infrastructure.Interfaces.Eula
{
    /// <summary>
    /// The client data stored with a policy acceptance.
    /// </summary>
    public interface IPolicyAcceptanceDataAdditionalData
    {
        /// <summary>
        /// Tells which client kind the data belongs to: Default or MobileApplication.
        /// </summary>
        PolicyClientAcceptanceTypesEnum AcceptanceClientType { get; }
        PolicyAcceptanceDataAdditionalDataParameterDtoCollection ToPolicyAcceptanceDtoCollection();
        void LoadFrom(PolicyAcceptanceDataAdditionalDataParameterDtoCollection additionalDataParameterDtoCollection);
        bool CheckIsParametersMatch(PolicyAcceptanceDataAdditionalDataParameterDtoCollection additionalDataParameterDtoCollection);
    }
}
