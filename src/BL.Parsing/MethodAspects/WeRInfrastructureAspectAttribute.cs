using System;

namespace BL.Parsing.MethodAspects
{
    /// <summary>
    /// The project's method aspect on server events; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class WeRInfrastructureAspectAttribute : Attribute
    {
    }
}
