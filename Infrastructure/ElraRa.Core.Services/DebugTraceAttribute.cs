using System;

namespace ElraRa.Core.Services
{
    /// <summary>
    /// Marks code the product traced in debug builds; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Method)]
    public class DebugTraceAttribute : Attribute
    {
    }
}
