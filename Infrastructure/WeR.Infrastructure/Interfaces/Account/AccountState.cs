namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// A state kept for an account by a system (its value and additional data).
    /// </summary>
    public class AccountState
    {
        public string StateValue { get; set; }
        public string AdditionalData { get; set; }
    }
}
