namespace WeR.Infrastructure.ExceptionsHandler
{
    /// <summary>
    /// What is done with a handled exception.
    /// </summary>
    public enum ExceptionHandlingPolicyTypeEnum
    {
        Suppress
    }
}
