/*
 * Helpers for header attribute types: one reads the default length from the enum member's metadata
 * attribute, and the other maps the first three characters of a file string back to an enum member
 * by matching attribute codes.
 */
using System.Reflection;
using WeR.Infrastructure.Interfaces.PanelInformation;

public static class FileHeaderAttributesExt
{
    internal static int GetAttributeLength(this PanelInformationRecordsFileHeaderAttributeTypeEnum headerAttributeType)
    {
        // The metadata attribute is read by reflection from the enum member's field; a member with
        // no such attribute gets length 0.
        var type = headerAttributeType.GetType();
        var name = Enum.GetName(type, headerAttributeType);
        var attribute = type.GetField(name)
            .GetCustomAttributes(false)
            .OfType<InformationFileAttributeEnumMetadataAttribute>()
            .FirstOrDefault();
        return attribute == null
            ? 0
            : attribute.Length;
    }
    
    internal static PanelInformationRecordsFileHeaderAttributeTypeEnum? LoadFromFileString(this string fileValue)
    {
        if(fileValue.Length < 3)
        {
            return null;
        }
        
        // The code is upper-cased before comparing, so "abc…" matches the code "ABC".
        var typeString = fileValue.Substring(0,3).ToUpper();
        if(!Enum.GetValues<PanelInformationRecordsFileHeaderAttributeTypeEnum>().Select(o => o.GetAttributeCode())
            .Contains(typeString))
        {
            return null;
        }

        // This lookup cannot fail because the code was found above; if several members share a
        // code, the first one returned by Enum.GetValues wins.
        return Enum.GetValues<PanelInformationRecordsFileHeaderAttributeTypeEnum>().First(o => o.GetAttributeCode() == typeString);
    }
}
