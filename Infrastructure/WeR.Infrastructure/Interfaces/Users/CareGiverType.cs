namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The kind of care a caregiver gives.
    /// </summary>
    public enum CareGiverType
    {
        PRIMARY,
        SECONDARY,
        CareGiverUser,
        NonCareGiverUser,
        NoCare,
        OngoingCare
    }
}
