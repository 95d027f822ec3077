namespace PostSharp.Aspects
{
    /// <summary>
    /// The order the project's aspects would run in.
    /// </summary>
    public enum AspectPriority
    {
        Low
    }
}
