namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// A state an account keeps for a system.
    /// </summary>
    public interface IAccountState
    {
        string StateValue { get; set; }
        string AdditionalData { get; set; }
    }
}
