using System;

namespace BL.Parsing
{
    /// <summary>
    /// Marks a class whose changes are recorded; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExplicitlyRecordThisAttribute : Attribute
    {
    }
}
