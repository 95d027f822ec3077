using System;

namespace WeR.Infrastructure.AOP.Reports
{
    /// <summary>
    /// Marks a setter that writes shared report state. Nothing weaves it (see stubs/PostSharp).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class WriteModeAttribute : Attribute
    {
    }
}
