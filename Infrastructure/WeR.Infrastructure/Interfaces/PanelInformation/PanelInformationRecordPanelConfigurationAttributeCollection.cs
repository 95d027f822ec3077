using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// Panel configuration attributes that the configuration does not read, by attribute.
    /// </summary>
    public class PanelInformationRecordPanelConfigurationAttributeCollection : Dictionary<string, string>
    {
        public void AddAttribute(string attributeType, string value)
        {
            this[attributeType] = value;
        }

        public void AddAttribute(PanelInformationRecordPanelConfigurationAttributeTypeEnum attributeType, string value)
        {
            this[attributeType.ToString()] = value;
        }
    }
}
