using System;

namespace WeR.Infrastructure.Interfaces.Policies.Adl.DefaultRules
{
    /// <summary>
    /// The product's aspect marking a default-rules generator that serves Express Pro basic panels; nothing weaves it here.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ExpressProBasicSupportedPanelAspectAttribute : Attribute
    {
    }
}
