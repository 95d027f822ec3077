namespace WeR.Infrastructure.Interfaces.Eula
{
    /// <summary>
    /// The client through which a policy was accepted.
    /// </summary>
    public enum PolicyClientAcceptanceTypesEnum
    {
        Default,
        MobileApplication
    }
}
