using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The result of a file download to a panel.
    /// </summary>
    public interface IEHCP_EVENT_FILE_DOWNLOAD_RESULT : IEHCP_EVENT_MESSAGE
    {
        FileDownloadTypes fileType { get; set; }
        FileDownloadResultCode result { get; set; }
    }
}
