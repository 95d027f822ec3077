namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// A service package a panel can have.
    /// </summary>
    public class PanelServicePackageBase
    {
        public int Id { get; set; }
    }
}
