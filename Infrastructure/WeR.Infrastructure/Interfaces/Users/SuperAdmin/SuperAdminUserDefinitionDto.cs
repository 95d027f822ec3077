using LORRITOR.Zeus.Core.Model.Enums;

namespace WeR.Infrastructure.Interfaces.Users.SuperAdmin
{
    /// <summary>
    /// The super admin who gets the mail of the alert types white-listed for it.
    /// </summary>
    public class SuperAdminUserDefinitionDto
    {
        public string MailAddress { get; set; }
        public string LanguageId { get; set; }
        public List<AlertTypes> AlertGroupType { get; set; } = new List<AlertTypes>();
    }
}
