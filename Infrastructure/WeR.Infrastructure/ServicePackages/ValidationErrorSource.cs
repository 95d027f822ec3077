using System.Collections.Generic;
using WeR.Infrastructure.Enums.ServicePackages;

namespace WeR.Infrastructure.ServicePackages
{
    /// <summary>
    /// What the service package refuses from one source.
    /// </summary>
    public class ValidationErrorSource
    {
        public ServicePackageActionSourceEnum Source { get; set; }
        public List<ValidationErrorCategory> ValidationErrorCategories { get; set; }
    }
}
