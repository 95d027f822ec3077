/*
 * Turns a file download type into a resource token string by prefixing "#{c}" to its label from a
 * fixed table, returning an empty string when no label applies.
 */
using WeR.Infrastructure.Enums.AdlEventModel;

namespace BL.Notifications.AlertMessageConsumer
{
    using System.Collections.Generic;

    internal class DeviceLabelMapper
    {
        /// <summary>
        /// Each listed type has exactly one label, and the labels do not all follow the enum names:
        /// VPD_flash becomes "FILE_TYPE_VPD_main" while VPD_fpga becomes "FILE_TYPE_VPD".
        /// </summary>
        private readonly Dictionary<FileDownloadTypes, string> _fileDownloadTypesMapper = new()
        {
            { FileDownloadTypes.CONTROL_PANEL_FIRMWARE_file, "FILE_TYPE_CONTROL_PANEL_FIRMWARE" },
            { FileDownloadTypes.PIR_file, "FILE_TYPE_PIR" },
            { FileDownloadTypes.Interactive_Push_Digital_Communicator_file, "FILE_TYPE_IPD" },
            { FileDownloadTypes.SPB_file, "FILE_TYPE_SPB" },
            { FileDownloadTypes.SK2_file, "FILE_TYPE_SK2" },
            { FileDownloadTypes.MGLS_file, "FILE_TYPE_MGLS" },
            { FileDownloadTypes.EP_file, "FILE_TYPE_EP" },
            { FileDownloadTypes.Configuration_file, "FILE_TYPE_CONFIGURATION_FILE" },
            { FileDownloadTypes.Encrypted_Voice_file, "FILE_TYPE_VOICE_FILE" },
            { FileDownloadTypes.GSM_file, "FILE_TYPE_GSM" },
            { FileDownloadTypes.VPD_flash, "FILE_TYPE_VPD_main" },
            { FileDownloadTypes.VPD_fpga, "FILE_TYPE_VPD" },
            { FileDownloadTypes.RFD_host, "FILE_TYPE_RFDHost" },
            { FileDownloadTypes.RFD_radar_sensor, "FILE_TYPE_RFDRadarSensor" },
        };

        public string GetFileDownloadTypeResourceTokens(FileDownloadTypes fileDownloadType)
        {
            try
            {
                // Enum values missing from the table, including numeric values cast to the enum,
                // return empty here instead of throwing on lookup.
                if (!_fileDownloadTypesMapper.ContainsKey(fileDownloadType))
                {
                    return string.Empty;
                }

                // For example, SPB_file yields "#{c}FILE_TYPE_SPB".
                return "#{c}" + _fileDownloadTypesMapper[fileDownloadType];
            }
            catch
            {
                // Any exception also yields an empty string, so callers get the same result as for
                // an unmapped type.
                return string.Empty;
            }
        }
    }
}
