namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// An account status a vendor defines.
    /// </summary>
    public interface IAccountStatus
    {
        string DisplayName { get; }
    }
}
