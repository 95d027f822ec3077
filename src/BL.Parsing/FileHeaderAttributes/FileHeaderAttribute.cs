/*
 * Holds one panel file header attribute: its type, a default length taken from the type's enum
 * metadata, and a text value that ParseFromString cuts out of a raw string.
 */
using WeR.Infrastructure.Interfaces.PanelInformation;

internal class FileHeaderAttribute
{
    public FileHeaderAttribute(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType)
    {
        AttributeType = attributeType;
        Length = attributeType.GetAttributeLength();
        Value = string.Empty;
    }
    
    public PanelInformationRecordsFileHeaderAttributeTypeEnum AttributeType { get; private set; }
    
    public int Length { get; private set; }
    
    public bool HasValue => !String.IsNullOrWhiteSpace(Value);
    
    public string Value { get; set; }

    public void ParseFromString(string attributeRawValue)
    {
        // Expected layout: three type characters, eight hex digits giving the value length, then
        // the value from index 11. For example, "ABC0000000Ahello" declares length 10, which is
        // clipped to the 5 characters present, so Value is "hello". Any exception is swallowed and
        // Value keeps its previous content.
        try
        {
            var lengthAttributeValue = attributeRawValue.Substring(3, 8);
            Length = int.Parse(lengthAttributeValue, System.Globalization.NumberStyles.AllowHexSpecifier);
            var realLength = attributeRawValue.Length - 11;
            if(Length > realLength)
                Length = realLength;
            
            Value = attributeRawValue.Substring(11, Length);
        }
        catch { /*Nothing to do*/}
    }
}
