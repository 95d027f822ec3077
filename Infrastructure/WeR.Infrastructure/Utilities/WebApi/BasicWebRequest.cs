/*
 * Carries an HTTP request's method, URL, content type and body as strings, and ToString joins them
 * into one readable line.
 */
namespace WeR.Infrastructure.Utilities.WebApi
{
    /// <summary>
    /// An HTTP request to send.
    /// </summary>
    public class BasicWebRequest : IWebRequest
    {
        public string ContentType { get; set; }
        public string Method { get; set; }
        public string Url { get; set; }
        public string Data { get; set; }

        public override string ToString()
        {
            return $"{Method} {Url} ({ContentType}): {Data}";
        }
    }
}
