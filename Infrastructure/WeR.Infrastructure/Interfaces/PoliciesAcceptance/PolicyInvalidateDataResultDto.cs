namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// The outcome of withdrawing one policy acceptance.
    /// </summary>
    public class PolicyInvalidateDataResultDto
    {
    }
}
