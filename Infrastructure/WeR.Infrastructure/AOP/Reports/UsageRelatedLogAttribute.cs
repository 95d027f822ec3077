using System;

namespace WeR.Infrastructure.AOP.Reports
{
    /// <summary>
    /// Marks a report call whose use is logged. Nothing weaves it (see stubs/PostSharp).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class UsageRelatedLogAttribute : Attribute
    {
    }
}
