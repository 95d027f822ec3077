/*
 * Extends the basic user answer with caregiver type, birth date, address, phones, language,
 * account and panel details and service package code; the nullable members may hold no value.
 */
using WeR.Infrastructure.Interfaces.Api;

namespace WeR.Infrastructure.Interfaces.Users
{
    public interface IGetUserResponse : IUserResponse
    {
        CareGiverType? CareGiver { get; set; }
        DateTime? BirthDate { get; set; }
        string Address { get; set; }
        string HomePhone { get; set; }
        string CellPhoneNumber { get; set; }
        int? LanguageId { get; set; }
        IAccount AccountInfo { get; set; }
        IInstallationAccount PanelDetails { get; set; }
        string ServicePackageCode { get; set; }
    }
}
