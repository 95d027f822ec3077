using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace WeR.Infrastructure.Utilities.WebApi
{
    /// <summary>
    /// Sends an HTTP request and returns the body of the answer, whatever its status (the receivers answer
    /// their errors in the body).
    /// </summary>
    public class WebRequestDispatcher : IWebRequestDispatcher
    {
        private static readonly HttpClient Client = new HttpClient();

        public string SendWebRequest(IWebRequest webRequest)
        {
            using var request = new HttpRequestMessage(new HttpMethod(webRequest.Method ?? "GET"), webRequest.Url);
            if (webRequest.Data != null)
            {
                request.Content = new StringContent(webRequest.Data, Encoding.UTF8);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue(webRequest.ContentType ?? "text/plain") { CharSet = "utf-8" };
            }

            using var response = Client.Send(request);
            using var reader = new StreamReader(response.Content.ReadAsStream(), Encoding.UTF8);
            return reader.ReadToEnd();
        }
    }
}
