using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The metadata of the header attributes of a panel information file.
    /// </summary>
    public static class PanelInformationRecordsFileHeaderAttributeTypeEnumExtensions
    {
        /// <summary>
        /// The three-letter code the attribute is written under in the file.
        /// </summary>
        public static string GetAttributeCode(this PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType)
        {
            return GetMetadata(attributeType)?.Code ?? attributeType.ToString().ToUpper();
        }

        /// <summary>
        /// The lengths of the parts of the attribute's value; the whole value is one part when the attribute has none.
        /// </summary>
        public static List<int> GetValuesLengths(this PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType, int valueLength)
        {
            var parts = GetMetadata(attributeType)?.ValueParts;
            return parts != null && parts.Length > 0 ? parts.ToList() : new List<int> { valueLength };
        }

        private static InformationFileAttributeEnumMetadataAttribute GetMetadata(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType)
        {
            return typeof(PanelInformationRecordsFileHeaderAttributeTypeEnum).GetField(attributeType.ToString())
                ?.GetCustomAttribute<InformationFileAttributeEnumMetadataAttribute>();
        }
    }
}
