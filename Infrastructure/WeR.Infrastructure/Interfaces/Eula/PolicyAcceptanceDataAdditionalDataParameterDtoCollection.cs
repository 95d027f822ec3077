/*
 * A list of additional-data parameter DTOs with nothing added to List.
 */
namespace WeR.Infrastructure.Interfaces.Eula
{
    public class PolicyAcceptanceDataAdditionalDataParameterDtoCollection : List<PolicyAcceptanceDataAdditionalDataParameterDto>
    {
    }
}
