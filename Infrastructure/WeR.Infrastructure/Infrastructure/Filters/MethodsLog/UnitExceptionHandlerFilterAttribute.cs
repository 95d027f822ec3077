using System;

namespace WeR.Infrastructure.Infrastructure.Filters.MethodsLog
{
    /// <summary>
    /// Marks a method whose exceptions the unit's handler filtered; nothing weaves it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class UnitExceptionHandlerFilterAttribute : Attribute
    {
    }
}
