using System;

namespace BL
{
    /// <summary>
    /// The product's logging aspect; nothing weaves it here, it marks what was logged and at which priority.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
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
