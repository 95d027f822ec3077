using System.Collections.Generic;
using System.Linq;
using WeR.Infrastructure.Enums.Resources;

namespace WeR.Infrastructure.Entites.Resources
{
    /// <summary>
    /// Localized texts, looked up by key.
    /// </summary>
    public class ResourceLocalizedValueDtoCollection : List<ResourceLocalizedValueDto>
    {
        /// <summary>
        /// The text of <paramref name="key"/> that matches every criterion given; a vendor's, secondary key's or
        /// service package's own text is preferred to the common one, which stands where it has none.
        /// </summary>
        public ResourceLocalizedValueDto GetResource(string key, ResourceLocalizedEntityTypesEnum? entityType = null, int? vendorId = null,
            string secondaryKey = null, int? servicePackageId = null, int? languageId = null)
        {
            return this
                .Where(o => o.Key == key
                            && (entityType == null || o.EntityType == entityType)
                            && (languageId == null || o.LanguageId == languageId)
                            && (o.VendorId == null || o.VendorId == vendorId)
                            && (o.SecondaryKey == null || o.SecondaryKey == secondaryKey)
                            && (o.ServicePackageId == null || o.ServicePackageId == servicePackageId))
                .OrderByDescending(o => (o.VendorId != null ? 4 : 0) + (o.SecondaryKey != null ? 2 : 0) + (o.ServicePackageId != null ? 1 : 0))
                .FirstOrDefault();
        }
    }
}
