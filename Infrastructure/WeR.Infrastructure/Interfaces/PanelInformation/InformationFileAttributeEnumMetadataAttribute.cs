using System;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The metadata of a header attribute of a panel information file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InformationFileAttributeEnumMetadataAttribute : Attribute
    {
        public InformationFileAttributeEnumMetadataAttribute(int length)
        {
            Length = length;
        }

        /// <summary>
        /// The length of the attribute's value.
        /// </summary>
        public int Length { get; }
    }
}
