using System;

namespace WeR.Infrastructure.Infrastructure.Logging
{
    /// <summary>
    /// Marks a method whose exceptions the product logged with the description; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LogExceptionAttribute : Attribute
    {
        public LogExceptionAttribute(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}
