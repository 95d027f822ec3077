using System;

namespace WeR.Infrastructure.AOP
{
    /// <summary>
    /// Marks a method whose running time the product logged; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class MethodTimeLoggerAttribute : Attribute
    {
    }
}
