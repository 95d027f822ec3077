using System.Collections.Generic;
using WeR.Infrastructure.Enums.ServicePackages;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// What the service package refuses in one category.
    /// </summary>
    public class ValidationErrorCategory
    {
        public ServicePackageActionCategoryEnum Category { get; set; }
        public List<ValidationErrorSubCategory> ValidationErrorSubCategories { get; set; }
    }
}
