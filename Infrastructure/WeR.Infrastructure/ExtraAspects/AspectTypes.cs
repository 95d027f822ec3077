namespace WeR.Infrastructure.ExtraAspects
{
    /// <summary>
    /// The kind of aspect a class is injected with when one is registered.
    /// </summary>
    public enum AspectTypes
    {
        Queue
    }
}
