namespace BL
{
    /// <summary>
    /// The priority of an aspect's log lines.
    /// </summary>
    public enum AspectPriority
    {
        Low,
        Normal,
        High
    }
}
