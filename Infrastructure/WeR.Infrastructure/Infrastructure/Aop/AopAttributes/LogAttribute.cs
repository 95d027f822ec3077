using System;

namespace WeR.Infrastructure.Infrastructure.Aop.AopAttributes
{
    /// <summary>
    /// Marks what the product logged; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LogAttribute : Attribute
    {
    }
}
