using System;

namespace MvcAdlApi.NewCode.Debug
{
    /// <summary>
    /// Marks a member whose exceptions are recorded. Nothing weaves it (see stubs/PostSharp).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public class RecordExceptionAttribute : Attribute
    {
    }
}
