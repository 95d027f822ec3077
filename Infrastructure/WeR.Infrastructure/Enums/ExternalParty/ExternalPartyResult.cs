namespace WeR.Infrastructure.Enums.ExternalParty
{
    /// <summary>
    /// The outcome of a call to an external party (the affiliated alarm centre).
    /// </summary>
    public enum ExternalPartyResult
    {
        Success,
        Failed,
        Invalid
    }
}
