using System;

namespace BL
{
    /// <summary>
    /// Marks a method the product traced as possibly long running; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class PseudoLongMethodAttribute : Attribute
    {
    }
}
