/*
 * Gives the activity-sensor record its record kind and adds the attributes this kind accepts to
 * the base class's status-flag list. The base class builds that list once, on first use, and
 * FillAttributes then keeps only these keys on the device.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Infrastructure.DataContract;
using WeR.Infrastructure.Infrastructure.Device.Attribute;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.PanelInformation;

namespace BL.Parsing.PanelInformation {
    public class PanelInformationRecordItemActivitySensor : PanelInformationRecordItemBase, IPanelInformationRecordItemActivitySensor {
        public override PanelInformationRecordRecordTypeEnum ItemType {
            get {
                return PanelInformationRecordRecordTypeEnum.ActivitySensor;
            }
        }
        /// <summary>
        /// Entries are appended after the base status flags in the same cached list. Any key left
        /// out here is removed from the device the next time FillAttributes runs.
        /// </summary>
        protected override void FillAllowedAttributesList(List<PanelInformationRecordAttributeTypeEnum> list) {
            list.Add(PanelInformationRecordAttributeTypeEnum.KeypadAddress); //302
            list.Add(PanelInformationRecordAttributeTypeEnum.Local); //310
            list.Add(PanelInformationRecordAttributeTypeEnum.ActivitySensorSupervisionState); //623
            list.Add(PanelInformationRecordAttributeTypeEnum.ActivitySensorLEDOff); //624
            list.Add(PanelInformationRecordAttributeTypeEnum.ActivitySensorText); //625
            list.Add(PanelInformationRecordAttributeTypeEnum.SecurityUserCode); //648
            list.Add(PanelInformationRecordAttributeTypeEnum.ActivitySensorUserCode); //654
            list.Add(PanelInformationRecordAttributeTypeEnum.SecurityLowBattery); //626
        }
	}
}
