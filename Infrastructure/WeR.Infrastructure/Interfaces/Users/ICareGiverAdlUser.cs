/*
 * A caregiver user: its care type, a display flag, and a string-to-care-type lookup.
 */
namespace WeR.Infrastructure.Interfaces.Users
{
    public interface ICareGiverAdlUser : INonResidentAdlUser
    {
        CareGiverType CareGiverType { get; set; }
        bool MobileViewOnDesktop { get; set; }
        CareGiverType GetCareGiverType(string str);
    }
}
