using System;

namespace MvcAdlApi.NewCode.Debug
{
    /// <summary>
    /// Marks a member whose value a debugging session caches. Nothing weaves it (see stubs/PostSharp).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class DebuggerCacheAttribute : Attribute
    {
    }
}
