using System;
using WeR.Infrastructure.Logging.Entites;

namespace WeR.Infrastructure.AOP
{
    /// <summary>
    /// Marks a method whose calls the product logged under its logical unit; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public class BaseMethodAspect : Attribute
    {
        public WeRLogicalUnit LogicalUnit { get; set; }

        public bool LogOutput { get; set; } = true;

        /// <summary>
        /// The aspect for tracing only, without waiting on the call.
        /// </summary>
        public class ForTraceAndNoUWaitOnly : BaseMethodAspect
        {
        }
    }
}
