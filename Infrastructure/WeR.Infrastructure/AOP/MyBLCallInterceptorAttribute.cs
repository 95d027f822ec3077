using System;

namespace WeR.Infrastructure.AOP
{
    /// <summary>
    /// Marks a business-layer call the product intercepted for tracing; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MyBLCallInterceptorAttribute : Attribute
    {
    }
}
