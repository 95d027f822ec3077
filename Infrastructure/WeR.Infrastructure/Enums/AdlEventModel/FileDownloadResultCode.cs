namespace WeR.Infrastructure.Enums.AdlEventModel
{
    /// <summary>
    /// The result a panel reports for a file download; the code names no result, the panels' numbers stand.
    /// </summary>
    public enum FileDownloadResultCode
    {
    }
}
