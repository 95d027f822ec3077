using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using WeR.Infrastructure.Enums.Adl;
using WeR.Infrastructure.Extensions;
using WeR.Infrastructure.Interfaces.Device;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.Interfaces.PanelInformation.Ext;

namespace BL.Parsing.PanelInformation.Ext
{
    /// <summary>
    /// Contains operations for device attributes parsing task
    /// </summary>
    public class PanelInformationRecordsPostParsingActionExtDeviceAttributes
        : IPanelInformationRecordsPostParsingActionExt
    {
        #region Private members

        /// <summary>
        /// The device attribute handler
        /// </summary>
        private readonly IDeviceAttributeHandler _deviceAttributeHandler;

        /// <summary>
        /// Contains list of Adl device types which have secondary processor software version
        /// </summary>
        private readonly List<AdlDeviceTypeEnum> _deviceTypesWithSecondaryProcessorSoftwareVersion =
            new List<AdlDeviceTypeEnum>
            {
                AdlDeviceTypeEnum.Lrrcd,
                AdlDeviceTypeEnum.Sensor
            };
        #endregion

        #region .ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="PanelInformationRecordsPostParsingActionExtDeviceAttributes"/> class.
        /// </summary>
        /// <param name="deviceAttributeHandler">The device attribute handler.</param>
        public PanelInformationRecordsPostParsingActionExtDeviceAttributes(
            IDeviceAttributeHandler deviceAttributeHandler)
        {
            _deviceAttributeHandler = deviceAttributeHandler;
        }
        #endregion

        #region Public functions

        /// <summary>
        /// Handles the specified panel information records.
        /// </summary>
        /// <param name="panelInformationRecords">The panel information records.</param>
        public void Handle(IPanelInformationRecords panelInformationRecords)
        {
            // Only device types outside the list above lose the attribute; Lrrcd and Sensor
            // devices keep their secondary processor software version. Devices without the
            // attribute are skipped, so the removal below always finds its key.
            foreach (var deviceAdl in panelInformationRecords.Items.ToUpdate
                .Where(o => !_deviceTypesWithSecondaryProcessorSoftwareVersion.Contains(o.DeviceType) &&
                            o.DeviceAttributes.ContainsKey(PanelInformationRecordAttributeTypeEnum.SecondaryProcessorSoftwareVersion)))
            {
                // This removes from each device's own attribute dictionary, not from ToUpdate, so
                // the enumeration over ToUpdate stays valid while the loop removes entries.
                deviceAdl.DeviceAttributes.Remove(PanelInformationRecordAttributeTypeEnum.SecondaryProcessorSoftwareVersion);
            }
        }
        #endregion
    }
}
