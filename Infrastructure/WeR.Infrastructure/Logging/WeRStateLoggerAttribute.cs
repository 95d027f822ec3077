using System;

namespace WeR.Infrastructure.Logging
{
    /// <summary>
    /// Marks a method whose object state the product logged; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class WeRStateLoggerAttribute : Attribute
    {
    }
}
