namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// A state an account keeps for a system, as saved.
    /// </summary>
    public class AccountState : IAccountState
    {
        public string StateValue { get; set; }
        public string AdditionalData { get; set; }
    }
}
