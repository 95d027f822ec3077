using System;

namespace WeR.Infrastructure.AOP
{
    /// <summary>
    /// Marks a method whose exceptions the product swallowed; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class SuppressExceptionAttribute : Attribute
    {
    }
}
