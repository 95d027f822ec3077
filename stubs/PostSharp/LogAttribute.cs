// Stand-in for PostSharp's PostSharp.Patterns.Diagnostics.LogAttribute (PostSharp is not served here).
// It marks what the product had logged; nothing weaves it.
using System;

namespace PostSharp.Patterns.Diagnostics
{
    public enum OutputLogEntryKind
    {
        Entry,
        Exit
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class LogAttribute : Attribute
    {
        public LogAttribute()
        {
        }

        public LogAttribute(string name, OutputLogEntryKind kind)
        {
            Name = name;
            Kind = kind;
        }

        public string Name { get; }
        public OutputLogEntryKind Kind { get; }
        public bool AttributeExclude { get; set; }
        public int AttributePriority { get; set; }
    }
}
