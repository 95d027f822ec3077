using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums.Resources;

namespace WeR.Infrastructure.Interfaces.Resources
{
    public interface IResourceLocalizedDataAccess
    {
        ResourceLocalizedValueDtoCollection GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum entityType);
    }
}
