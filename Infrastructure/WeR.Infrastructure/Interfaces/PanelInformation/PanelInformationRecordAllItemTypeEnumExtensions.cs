namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// Conversions of panel information item kinds.
    /// </summary>
    public static class PanelInformationRecordAllItemTypeEnumExtensions
    {
        /// <summary>
        /// The device item kind of a file item; null for items that are no device.
        /// </summary>
        public static PanelInformationRecordRecordTypeEnum? ToDeviceTypeEnum(this PanelInformationRecordAllItemTypeEnum itemType)
        {
            switch (itemType)
            {
                case PanelInformationRecordAllItemTypeEnum.ActivitySensor:
                    return PanelInformationRecordRecordTypeEnum.ActivitySensor;
                case PanelInformationRecordAllItemTypeEnum.SosAndSafety:
                    return PanelInformationRecordRecordTypeEnum.SosAndSafety;
                default:
                    return null;
            }
        }
    }
}
