/*
 * Loads localized text rows from ResourcesLocalized into a ResourceLocalizedValueDtoCollection:
 * either every row of one entity type, or the rows of one key in the language of a panel's
 * residents. Both queries select the same Columns list, so the shared Read mapper can pick each
 * value by its column name.
 */
using WeR.Infrastructure.Entites.Resources;
using WeR.Infrastructure.Enums.Resources;
using WeR.Infrastructure.Interfaces.Resources;

namespace WeR.DataAccess
{
    public class ResourceLocalizedDataAccess : IResourceLocalizedDataAccess
    {
        /// <summary>
        /// Read looks these columns up by the names after the alias, so this list and Read must
        /// change together.
        /// </summary>
        private const string Columns = "r.ResourceKey, r.Value, r.EntityType, r.LanguageId, r.VendorId, r.SecondaryKey, r.ServicePackageId";

        public ResourceLocalizedValueDtoCollection GetLocalizedResourcesForEntityType(ResourceLocalizedEntityTypesEnum entityType)
        {
            var resources = new ResourceLocalizedValueDtoCollection();
            resources.AddRange(SqlDataAccess.Query($"SELECT {Columns} FROM ResourcesLocalized r WHERE r.EntityType = @EntityType", Read,
                ("EntityType", entityType)));
            return resources;
        }

        public ResourceLocalizedValueDtoCollection GetLocalizedResourcesByPanelId(int panelId, ResourceLocalizedEntityTypesEnum entityType, string key)
        {
            // the resident's language and vendor; a vendor's own text before the common one
            var resources = new ResourceLocalizedValueDtoCollection();
            // A resident of vendor 7 joins both the rows with VendorId 7 and the rows with a null
            // VendorId. The CASE gives them 0 and 1, so the vendor's own row comes first.
            resources.AddRange(SqlDataAccess.Query(
                $"SELECT {Columns} FROM ResourcesLocalized r JOIN Users u ON u.LanguageId = r.LanguageId AND (r.VendorId IS NULL OR r.VendorId = u.VendorId) " +
                "JOIN PanelUsers pu ON pu.UserId = u.UserId " +
                "WHERE pu.PanelId = @PanelId AND u.Role = 'Resident' AND r.EntityType = @EntityType AND r.ResourceKey = @ResourceKey " +
                "ORDER BY CASE WHEN r.VendorId IS NULL THEN 1 ELSE 0 END",
                Read, ("PanelId", panelId), ("EntityType", entityType), ("ResourceKey", key)));
            return resources;
        }

        /// <summary>
        /// VendorId and ServicePackageId are read as nullable. A null VendorId marks text shared by
        /// every vendor, which is how the panel query's join treats it.
        /// </summary>
        private static ResourceLocalizedValueDto Read(System.Data.SqlClient.SqlDataReader r) => new ResourceLocalizedValueDto
        {
            Key = r.Value<string>("ResourceKey"),
            Value = r.Value<string>("Value"),
            EntityType = r.Value<ResourceLocalizedEntityTypesEnum>("EntityType"),
            LanguageId = r.Value<int>("LanguageId"),
            VendorId = r.Value<int?>("VendorId"),
            SecondaryKey = r.Value<string>("SecondaryKey"),
            ServicePackageId = r.Value<int?>("ServicePackageId")
        };
    }
}
