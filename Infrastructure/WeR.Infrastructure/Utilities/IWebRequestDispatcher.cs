namespace WeR.Infrastructure.Utilities
{
    /// <summary>
    /// Sends an HTTP request and returns the body of the answer.
    /// </summary>
    public interface IWebRequestDispatcher
    {
        /// <summary>
        /// Synchronous: returns only once the whole answer body has been read.
        /// </summary>
        string SendWebRequest(IWebRequest webRequest);
    }
}
