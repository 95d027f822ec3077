using System;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.DefaultRules
{
    /// <summary>
    /// The product's aspect marking a default-rules generator that serves Express Pro internal panels; nothing weaves it here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExpressProInternalSupportedPanelAspectAttribute : Attribute
    {
    }
}
