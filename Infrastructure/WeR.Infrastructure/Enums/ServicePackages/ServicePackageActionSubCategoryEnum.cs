namespace WeR.Infrastructure.Enums.ServicePackages
{
    /// <summary>
    /// The sub-category of an action checked against the service package.
    /// </summary>
    public enum ServicePackageActionSubCategoryEnum
    {
        None,
        Get,
        Start
    }
}
