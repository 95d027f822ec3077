using System;

namespace PostSharp.Aspects
{
    /// <summary>
    /// The product's logging aspect: marks what was logged on entry and exit; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor | AttributeTargets.Class)]
    public class LogAspect : Attribute
    {
    }
}
