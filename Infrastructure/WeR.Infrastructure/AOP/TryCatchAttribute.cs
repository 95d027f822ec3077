using System;

namespace WeR.Infrastructure.AOP
{
    /// <summary>
    /// Marks a method whose exceptions the product caught and logged; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class TryCatchAttribute : Attribute
    {
    }
}
