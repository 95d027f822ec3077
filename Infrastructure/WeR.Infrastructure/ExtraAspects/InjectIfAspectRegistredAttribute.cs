using System;

namespace WeR.Infrastructure.ExtraAspects
{
    /// <summary>
    /// Marks a class the product wrapped with the aspect when one was registered; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class InjectIfAspectRegistredAttribute : Attribute
    {
        public InjectIfAspectRegistredAttribute(AspectTypes aspectType)
        {
            AspectType = aspectType;
        }

        public AspectTypes AspectType { get; }
    }
}
