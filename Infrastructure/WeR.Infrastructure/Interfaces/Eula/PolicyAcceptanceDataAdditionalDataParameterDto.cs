namespace WeR.Infrastructure.Interfaces.Eula
{
    /// <summary>
    /// One parameter of the client data stored with a policy acceptance.
    /// </summary>
    public class PolicyAcceptanceDataAdditionalDataParameterDto
    {
        public PolicyAcceptanceDataAdditionalDataParameterDto(PolicyAcceptanceDataAdditionalDataParameterTypesEnum key, string value)
        {
            Key = key;
            Value = value;
        }

        public PolicyAcceptanceDataAdditionalDataParameterTypesEnum Key { get; set; }
        public string Value { get; set; }
    }
}
