using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// Sets of panel configuration attributes.
    /// </summary>
    public static class PanelInformationRecordPanelConfigurationAttributeTypeEnumHelper
    {
        /// <summary>
        /// The panel configuration attributes that are read into the configuration; others are kept as additional attributes.
        /// </summary>
        public static List<PanelInformationRecordPanelConfigurationAttributeTypeEnum> GetHandledPanelConfigurationAttributes()
        {
            return new List<PanelInformationRecordPanelConfigurationAttributeTypeEnum>
            {
                PanelInformationRecordPanelConfigurationAttributeTypeEnum.AiActActivityInterval,
                PanelInformationRecordPanelConfigurationAttributeTypeEnum.AiNoaActivityInterval,
                PanelInformationRecordPanelConfigurationAttributeTypeEnum.PeriodicTestInterval,
                PanelInformationRecordPanelConfigurationAttributeTypeEnum.TfcfOperMode,
                PanelInformationRecordPanelConfigurationAttributeTypeEnum.GSMCommEnb,
                PanelInformationRecordPanelConfigurationAttributeTypeEnum.LTECommEnb
            };
        }
    }
}
