using WeR.Infrastructure.Enums.ServicePackages;

namespace WeR.Infrastructure.Interfaces.ServicePackages
{
    /// <summary>
    /// An action checked against a panel's service package.
    /// </summary>
    public interface IServicePackageAction
    {
        ServicePackageActionSourceEnum Source { get; }
        ServicePackageActionCategoryEnum Category { get; }
        ServicePackageActionSubCategoryEnum SubCategory { get; }
    }
}
