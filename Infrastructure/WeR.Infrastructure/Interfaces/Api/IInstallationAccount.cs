namespace WeR.Infrastructure.Interfaces.Api
{
    /// <summary>
    /// The installation (panel) of an account.
    /// </summary>
    public interface IInstallationAccount
    {
    }
}
