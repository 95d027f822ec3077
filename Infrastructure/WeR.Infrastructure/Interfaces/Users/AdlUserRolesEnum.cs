namespace WeR.Infrastructure.Interfaces.Users
{
    /// <summary>
    /// The role of a user of an ADL account.
    /// </summary>
    public enum AdlUserRolesEnum
    {
        Admin,
        CAREGIVER,
        CARETAKER,
        CareSeeker,
        MiProGuarantor,
        OWNER,
        PanelManager,
        PanelUser,
        Resident,
        Rw,
        SUPER_USER,
        SysODuty,
        // the caregiver's role under the name CareGiverAdlUser gives it: one role
        CareGiver = CAREGIVER
    }
}
