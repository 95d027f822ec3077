using System;
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Interfaces.Resources;

namespace WeR.DataAccess
{
    public class ResourceLocalizedDataAccess : IResourceLocalizedDataAccess
    {
        public ResourceLocalizedValueDtoCollection GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum entityType) => throw new NotImplementedException();
        public ResourceLocalizedValueDtoCollection GetLocalizedResourcesByPanelId(int panelId, ResourceLocalizedEntityTypesEnum entityType, string key) => throw new NotImplementedException();
    }
}
