using System;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.DefaultRules
{
    /// <summary>
    /// Marks a method that Express Pro basic panels support.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ExpressProBasicSupportedAttribute : Attribute
    {
    }
}
