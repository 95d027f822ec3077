namespace WeR.Infrastructure.Interfaces.PoliciesAcceptance
{
    /// <summary>
    /// The outcome of withdrawing one policy acceptance.
    /// </summary>
    public class PolicyInvalidateDataResultDto
    {
        public int UserId { get; set; }
        public PoliciesAcceptanceTypesEnum PolicyType { get; set; }
        public string Version { get; set; }
    }
}
