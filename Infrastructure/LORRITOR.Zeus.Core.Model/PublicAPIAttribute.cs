using System;

namespace LORRITOR.Zeus.Core.Model
{
    /// <summary>
    /// Marks a member that is part of the public API, with its intended use.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class PublicAPIAttribute : Attribute
    {
        public PublicAPIAttribute(IntendedUse intendedUse)
        {
            IntendedUse = intendedUse;
        }

        public IntendedUse IntendedUse { get; }
    }
}
