using System;

namespace WeR.Infrastructure.Infrastructure.AOP
{
    /// <summary>
    /// The product's method-logging aspect; nothing weaves it here, it marks what was logged.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Class)]
    public class MethodLoggerAttribute : Attribute
    {
    }
}
