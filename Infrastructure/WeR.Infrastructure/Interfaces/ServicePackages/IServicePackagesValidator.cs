namespace WeR.Infrastructure.Interfaces.ServicePackages
{
    /// <summary>
    /// Checks actions and package changes against a panel's service package; the refusal as text, empty when allowed.
    /// </summary>
    public interface IServicePackagesValidator
    {
        string Validate(int panelId, IServicePackageAction action);
        string Validate(int panelId, int targetPackageId);
    }
}
