using System;

namespace BL.Parsing.Logic
{
    /// <summary>
    /// Marks what the awake-and-well metrics aggregate; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class AwakeWellMetricAggregatingAspectAttribute : Attribute
    {
    }
}
