using System;

namespace WeR.Infrastructure.Infrastructure.Filters.MethodsLog
{
    /// <summary>
    /// Marks a method whose entry the product logged; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LogMethodsAspectInAttribute : Attribute
    {
    }
}
