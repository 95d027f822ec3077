namespace WeR.Infrastructure.Utilities
{
    /// <summary>
    /// An HTTP request to send.
    /// </summary>
    public interface IWebRequest
    {
        /// <summary>
        /// These map onto the request's content type, method, URL and body.
        /// </summary>
        string ContentType { get; set; }
        string Method { get; set; }
        string Url { get; set; }
        string Data { get; set; }
    }
}
