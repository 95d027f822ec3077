namespace WeR.Infrastructure.Interfaces.Account
{
    /// <summary>
    /// A new account with its panels, users and devices.
    /// </summary>
    public interface IAddAccountAndChildren
    {
        IAccountDetails AccountDetails { get; set; }
        List<IAccountPanel> Panels { get; set; }
        List<IAccountUser> Users { get; set; }
        List<IAccountDevice> Devices { get; set; }
    }
}
