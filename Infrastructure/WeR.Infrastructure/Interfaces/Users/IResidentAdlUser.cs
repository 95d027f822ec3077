namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The resident of an account.
    /// </summary>
    public interface IResidentAdlUser : IBaseAdlUser
    {
        string AccountNumber { get; set; }
        LORRITOR.Zeus.Core.Model.Enums.PanelServicePackages? PanelServicePackage { get; set; }
        string ServicePackageCode { get; set; }
    }
}
