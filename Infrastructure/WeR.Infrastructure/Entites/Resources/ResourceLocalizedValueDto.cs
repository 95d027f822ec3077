using WeR.Infrastructure.Enums.Resources;

namespace WeR.Infrastructure.Entites.Resources
{
    /// <summary>
    /// One localized text: its key and value for an entity type and language, optionally for a vendor, a secondary key and a service package.
    /// </summary>
    public class ResourceLocalizedValueDto
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public ResourceLocalizedEntityTypesEnum EntityType { get; set; }
        public int LanguageId { get; set; }
        public int? VendorId { get; set; }
        public string SecondaryKey { get; set; }
        public int? ServicePackageId { get; set; }
    }
}
