namespace WeR.Infrastructure.AOP
{
    /// <summary>
    /// The kind of operation a generic exception handler guards.
    /// </summary>
    public enum EGenericOperationType
    {
        RemoteProcedure
    }
}
