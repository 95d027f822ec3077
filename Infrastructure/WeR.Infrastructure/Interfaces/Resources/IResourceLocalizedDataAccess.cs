using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums.Resources;

namespace WeR.Infrastructure.Interfaces.Resources
{
    public interface IResourceLocalizedDataAccess
    {
        ResourceLocalizedValueDtoCollection GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum entityType);

        /// <summary>
        /// The texts of the key for the panel's users' language and vendor.
        /// </summary>
        ResourceLocalizedValueDtoCollection GetLocalizedResourcesByPanelId(int panelId, ResourceLocalizedEntityTypesEnum entityType, string key);
    }
}
