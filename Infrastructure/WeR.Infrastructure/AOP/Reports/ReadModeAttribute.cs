using System;

namespace WeR.Infrastructure.AOP.Reports
{
    /// <summary>
    /// Marks a getter that reads shared report state. Nothing weaves it (see stubs/PostSharp).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class ReadModeAttribute : Attribute
    {
    }
}
