using System.IO;
using System.Net;

namespace WeR.Infrastructure.Exceptions.AdditionalData
{
    public static class ExceptionAdditionalDataHelper
    {
        /// <summary>
        /// What a failed web request tells beyond its message, for the log: its status and, when the server answered,
        /// the answer's status code and body.
        /// </summary>
        public static string GetWebExceptionAdditionalData(WebException exception)
        {
            if (!(exception.Response is HttpWebResponse response))
                return $"Status: {exception.Status}";

            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return $"Status: {exception.Status}, StatusCode: {(int)response.StatusCode} {response.StatusCode}, Body: {reader.ReadToEnd()}";
            }
        }
    }
}
