/*
 * Defines the SosAndSafety kind of panel information record item. It reports that item type and
 * overrides the base hook that fills the list of attribute types this item allows. The list
 * combines general panel attributes with SOS and safety ones.
 */
using PostSharp.Patterns.Contracts;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation
{
    public class PanelInformationRecordItemSosAndSafety 
        : PanelInformationRecordItemBase, IPanelInformationRecordItemSosAndSafety
    {
        /// <summary>
        /// Fixed for every instance, so each record of this class reports the SosAndSafety type.
        /// </summary>
        public override PanelInformationRecordRecordTypeEnum ItemType => PanelInformationRecordRecordTypeEnum.SosAndSafety;

        /// <summary>
        /// Appends to the list the caller passes in instead of building a new one, and clears
        /// nothing first, so entries already there stay and an attribute added twice appears twice.
        /// </summary>
        protected override void FillAllowedAttributesList(List<PanelInformationRecordAttributeTypeEnum> list)
        {
            // This first block holds the general panel attributes: naming, firmware and bootloader
            // versions, upgrade status, Bluetooth and Z-Wave deletion, and extended fall
            // detection.
            list.Add(PanelInformationRecordAttributeTypeEnum.Name);
            list.Add(PanelInformationRecordAttributeTypeEnum.ShortName);
            list.Add(PanelInformationRecordAttributeTypeEnum.FirmwareVersion);
            list.Add(PanelInformationRecordAttributeTypeEnum.FirmwareBootLoaderVersion);
            list.Add(PanelInformationRecordAttributeTypeEnum.PanelGeneralDetails);
            list.Add(PanelInformationRecordAttributeTypeEnum.FirmwareUpgradeStatus);
            list.Add(PanelInformationRecordAttributeTypeEnum.BluetoothDelete);
            list.Add(PanelInformationRecordAttributeTypeEnum.ZWaveDelete);
            list.Add(PanelInformationRecordAttributeTypeEnum.FallDetectionExtended);

            //add sos and safety attributes:
            list.Add(PanelInformationRecordAttributeTypeEnum.InformSMSOnAlarmExtended);
            // PlusOne attributes come as add and delete entries with matching message entries, and
            // deletion also carries a reason.
            list.Add(PanelInformationRecordAttributeTypeEnum.PlusOneAdd);
            list.Add(PanelInformationRecordAttributeTypeEnum.PlusOneAddMessage);
            list.Add(PanelInformationRecordAttributeTypeEnum.PlusOneDelete);
            list.Add(PanelInformationRecordAttributeTypeEnum.PlusOneDeleteMessage);
            list.Add(PanelInformationRecordAttributeTypeEnum.PlusOneDeleteReason);
            // Sensitivity and response time settings are listed twice: once for extended fall
            // detection and once for SOS on the voice call button only.
            list.Add(PanelInformationRecordAttributeTypeEnum.FallDetectionExtendedSensitivity);
            list.Add(PanelInformationRecordAttributeTypeEnum.FallDetectionExtendedResponseTime);
            list.Add(PanelInformationRecordAttributeTypeEnum.SosSensitivityLevelOnVoiceCallButtonOnly);
            list.Add(PanelInformationRecordAttributeTypeEnum.SosResponseTimeLevelOnVoiceCallButtonOnly);
            // Each service package change target is its own enum value, so every target from 1 to
            // 4 is added separately.
            list.Add(PanelInformationRecordAttributeTypeEnum.ServicePackageChangeTo1);
            list.Add(PanelInformationRecordAttributeTypeEnum.ServicePackageChangeTo2);
            list.Add(PanelInformationRecordAttributeTypeEnum.ServicePackageChangeTo3);
            list.Add(PanelInformationRecordAttributeTypeEnum.ServicePackageChangeTo4);
        }
    }
}
