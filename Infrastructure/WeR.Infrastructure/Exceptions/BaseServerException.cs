using System;
using WeR.Infrastructure.JsonEntities;

namespace WeR.Infrastructure.Exceptions
{
    /// <summary>
    /// An error that the server answers with a response code.
    /// </summary>
    public class BaseServerException : Exception
    {
        public BaseServerException()
        {
        }

        public BaseServerException(string message) : base(message)
        {
        }

        public BaseServerException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ResponseCode Response { get; set; }

        /// <summary>
        /// What went wrong, in more detail than the message.
        /// </summary>
        public string AdditionalDetails { get; set; }
    }
}
