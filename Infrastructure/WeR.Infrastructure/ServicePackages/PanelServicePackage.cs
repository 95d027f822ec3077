namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A panel's service package and its rank among the packages (a lower order is a lesser package).
    /// </summary>
    public class PanelServicePackage : PanelServicePackageBase
    {
        public int Order { get; set; }
    }
}
