using System;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The metadata of a header attribute of a panel information file: the three-letter code it is written under
    /// (followed in the file by its value's length as eight hex digits, then the value), the usual length of its
    /// value, and the lengths of the parts its value is made of.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class InformationFileAttributeEnumMetadataAttribute : System.Attribute
    {
        public InformationFileAttributeEnumMetadataAttribute(string code, int length, params int[] valueParts)
        {
            Code = code;
            Length = length;
            ValueParts = valueParts;
        }

        public string Code { get; }

        public int Length { get; }

        public int[] ValueParts { get; }
    }
}
