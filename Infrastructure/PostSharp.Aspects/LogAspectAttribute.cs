using System;

namespace PostSharp.Aspects
{
    /// <summary>
    /// The project's logging aspect: marks what the product logged on entry and exit. Nothing weaves it
    /// (see stubs/PostSharp).
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LogAspectAttribute : Attribute
    {
        public LogAspectAttribute()
        {
        }

        public LogAspectAttribute(AspectPriority priority)
        {
            Priority = priority;
        }

        public AspectPriority Priority { get; }
    }
}
