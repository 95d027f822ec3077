using System;

namespace BL.Parsing
{
    /// <summary>
    /// Marks a recorded property that may be set; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SettableAttribute : Attribute
    {
    }
}
