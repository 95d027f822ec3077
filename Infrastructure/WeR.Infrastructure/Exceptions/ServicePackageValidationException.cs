using System;

namespace WeR.Infrastructure.Exceptions
{
    /// <summary>
    /// A panel's service package does not allow what was asked.
    /// </summary>
    public class ServicePackageValidationException : Exception
    {
        public ServicePackageValidationException(string message) : base(message)
        {
        }
    }
}
