using System;

namespace WeR.Infrastructure.Attributes.Logging
{
    /// <summary>
    /// Marks a member left out of the product's call statistics; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public class ExcludeStatsAttribute : Attribute
    {
    }
}
