/*
 * Keeps one header attribute per enum value, keyed by attribute type, and fills them from a raw
 * header string. GetNewInstance creates an entry for every enum member, and ParseFromHeaderString
 * needs those entries because it writes into them through the indexer. GetValueFor reads a single
 * value, and GetValuesFor cuts that value into fixed-width pieces.
 * FilterAttributesSubsetWithValues builds a new collection that holds the same attribute objects,
 * keeping only those that have a value.
 */
using PostSharp.Patterns.Diagnostics;
using ElraRa.Core.Services;
using WeR.Infrastructure.Interfaces.PanelInformation;

[assembly: DebugTrace]

internal class FileHeaderAttributeCollection : Dictionary<PanelInformationRecordsFileHeaderAttributeTypeEnum, FileHeaderAttribute> {
    public static FileHeaderAttributeCollection GetNewInstance() {
        var instance = new FileHeaderAttributeCollection();

        Enum.GetValues(typeof(PanelInformationRecordsFileHeaderAttributeTypeEnum))
            .Cast<PanelInformationRecordsFileHeaderAttributeTypeEnum>()
            .ToList()
            .ForEach(instance.AddNewAttribute);

        return instance;
    }

    private void AddNewAttribute(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType) {
        var attribute = new FileHeaderAttribute(attributeType);
        Add(attributeType, attribute);
    }

    public void ParseFromHeaderString(string? headerRawValue) {
        headerRawValue = headerRawValue.ToUpper();
        // The array snapshot is split on later, so each attribute code marks where a field starts.
        foreach (var headerPart in Keys.Select(o => o.GetAttributeCode()).ToArray()) {
            // Puts a semicolon in front of every occurrence of each code. For example, if the
            // codes were "AB" and "CD", the string "AB12CD34" would become ";AB12;CD34" and then
            // split into "AB12" and "CD34".
            headerRawValue = headerRawValue.Replace(headerPart, string.Format(";{0}", headerPart));
        }

        string[] headerWords = headerRawValue.Split(new string[1] { ";" }, StringSplitOptions.RemoveEmptyEntries);
        foreach (string headerFieldString in headerWords) {
            // Fragments that match no attribute type come back as null and are skipped.
            PanelInformationRecordsFileHeaderAttributeTypeEnum? attributeType = FileHeaderAttributesExt.LoadFromFileString(headerFieldString);
            if (attributeType.HasValue) {
                // The indexer needs the key to be present, which holds for an instance made by
                // GetNewInstance.
                this[attributeType.Value].ParseFromString(headerFieldString);
            }
        }
    }

    public string? GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType) {
        // Returns null both when the key is absent and when the attribute holds no value.
        return !ContainsKey(attributeType) ? null : !this[attributeType].HasValue ? null : this[attributeType].Value;
    }

    public List<string> GetValuesFor(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType) {
        var listToReturn = new List<string>();
        var originalString = GetValueFor(attributeType);
        if (originalString == null) {
            return listToReturn;
        }

        var partsLength = GetValuesLengthFor(attributeType);

        var currentPosition = 0;
        // The pieces are taken one after another from the start. With lengths 2, 2, 4, the value
        // "12345678" yields "12", "34" and "5678". A value shorter than the total length makes
        // Substring throw.
        foreach (var length in partsLength) {
            listToReturn.Add(originalString.Substring(currentPosition, length));
            currentPosition += length;
        }
        return listToReturn;
    }

    private List<int> GetValuesLengthFor(PanelInformationRecordsFileHeaderAttributeTypeEnum attributeType) {
        switch (attributeType) {
            case PanelInformationRecordsFileHeaderAttributeTypeEnum.SPLIT_DATE:
                return new List<int> { 2, 2, 4 };

            case PanelInformationRecordsFileHeaderAttributeTypeEnum.INTERNAL_ID_NUMBER:
                return new List<int> { 8, 12 };

            case PanelInformationRecordsFileHeaderAttributeTypeEnum.FILE_TYPE:
                return new List<int> { 2, 2, 2, 3 };

            default:
                // Other types work out their widths from the attribute's stored Length. This also
                // reads through the indexer, so the key must be present.
                return attributeType.GetValuesLengths(this[attributeType].Length);
        }
    }

    public FileHeaderAttributeCollection FilterAttributesSubsetWithValues(List<PanelInformationRecordsFileHeaderAttributeTypeEnum>? attributesFilter = null) {
        var headerAttributesCollectionWithValues = this.Where(o => o.Value.HasValue)
            .Select(o => o.Value);
        var headerAttributes = new FileHeaderAttributeCollection();
        headerAttributes.Clear();
        foreach (var attribute in headerAttributesCollectionWithValues) {
            // A null filter keeps every attribute that has a value.
            if (attributesFilter == null || attributesFilter.Contains(attribute.AttributeType)) {
                headerAttributes.Add(attribute.AttributeType, attribute);
            }
        }
        return headerAttributes;
    }
}
