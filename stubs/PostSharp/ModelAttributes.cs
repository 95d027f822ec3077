// Stand-in for PostSharp's model and recording attributes (PostSharp is not served here); they only mark the code.
using System;

namespace PostSharp.Patterns.Model
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class ReferenceAttribute : Attribute
    {
    }
}

namespace PostSharp.Patterns.Recording
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RecordableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class RecordIgnoreAttribute : Attribute
    {
    }
}
