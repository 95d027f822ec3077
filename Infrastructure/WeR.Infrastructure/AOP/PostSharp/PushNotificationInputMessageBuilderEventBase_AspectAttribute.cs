using System;

namespace WeR.Infrastructure.AOP.PostSharp
{
    /// <summary>
    /// Marks the push-message event builders for the product's tracing aspect; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class PushNotificationInputMessageBuilderEventBase_AspectAttribute : Attribute
    {
    }
}
