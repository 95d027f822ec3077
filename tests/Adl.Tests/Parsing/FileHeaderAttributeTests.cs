/*
 * Checks how FileHeaderAttributeCollection parses a header string of attributes, each a
 * three-letter code, an eight-digit hexadecimal length and that many characters of value, and the
 * lookups it offers over the result. Values come back upper-cased, some attributes are split into
 * fixed parts, and an absent attribute gives null or an empty list.
 */
using WeR.Infrastructure.Interfaces.PanelInformation;
using Xunit;

namespace Adl.Tests.Parsing
{
    public class FileHeaderAttributeTests
    {
        [Fact]
        public void Header_attributes_are_read_by_code_and_length_and_split_into_their_parts()
        {
            var header = FileHeaderAttributeCollection.GetNewInstance();

            // The code act in lower case still matches AccountId; DEV's four characters split into
            // two parts of two, and SDT's eight into parts of two, two and four.
            header.ParseFromHeaderString("act00000008abcdef12DEV000000040503SDT0000000805032024");

            Assert.Equal("ABCDEF12", header.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.AccountId));
            Assert.Equal(new[] { "05", "03" }, header.GetValuesFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.DevInfo));
            Assert.Equal(new[] { "05", "03", "2024" }, header.GetValuesFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.SPLIT_DATE));
            Assert.Null(header.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.BatchId));
            Assert.Empty(header.GetValuesFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.BatchId));
            Assert.Equal(3, header.FilterAttributesSubsetWithValues().Count);
            Assert.Single(header.FilterAttributesSubsetWithValues(new() { PanelInformationRecordsFileHeaderAttributeTypeEnum.DevInfo }));
        }

        [Fact]
        public void A_declared_length_past_the_value_is_cut_to_the_value()
        {
            var header = FileHeaderAttributeCollection.GetNewInstance();

            // FF declares 255 characters but only 2A follows, so the stored length becomes 2.
            header.ParseFromHeaderString("FIL000000FF2A");

            Assert.Equal(2, header[PanelInformationRecordsFileHeaderAttributeTypeEnum.FileId].Length);
            Assert.Equal("2A", header.GetValueFor(PanelInformationRecordsFileHeaderAttributeTypeEnum.FileId));
        }
    }
}
