using System;

namespace WeR.Infrastructure.Aspects
{
    /// <summary>
    /// Marks a method that the product logged with its calling context; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class LogContextAspectAttribute : Attribute
    {
    }
}
