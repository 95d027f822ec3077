/*
 * Fourteen file kinds, covering firmware, device and communicator files, configuration, voice and
 * GSM files, and VPD and RFD entries. Their values run from 0 to 13 in declared order, so
 * reordering members changes their numbers.
 */
namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The kind of file a panel downloaded.
    /// </summary>
    public enum FileDownloadTypes
    {
        CONTROL_PANEL_FIRMWARE_file,
        PIR_file,
        Interactive_Push_Digital_Communicator_file,
        SPB_file,
        SK2_file,
        MGLS_file,
        EP_file,
        Configuration_file,
        Encrypted_Voice_file,
        GSM_file,
        VPD_flash,
        VPD_fpga,
        RFD_host,
        RFD_radar_sensor
    }
}
