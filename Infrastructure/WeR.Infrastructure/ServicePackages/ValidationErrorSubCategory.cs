using WeR.Infrastructure.Enums.ServicePackages;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// What the service package refuses in one sub-category, and why.
    /// </summary>
    public class ValidationErrorSubCategory
    {
        public ServicePackageActionSubCategoryEnum SubCategory { get; set; }
        public string Message { get; set; }
    }
}
