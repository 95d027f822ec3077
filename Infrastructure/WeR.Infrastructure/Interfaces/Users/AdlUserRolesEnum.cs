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
        CareGiver,
        CareSeeker,
        MiProGuarantor,
        OWNER,
        PanelManager,
        PanelUser,
        Resident,
        Rw,
        SUPER_USER,
        SysODuty
    }
}
