using WeR.Infrastructure.Enums.AdlEventModel;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Extensions
{
    /// <summary>
    /// Adds recipients to the mail of an alert, by language.
    /// </summary>
    public interface IMailRecipientsExtension
    {
        Dictionary<string, List<string>> GetMailRecipients(int panelId, E_AlertType alertType, IAlertMsg alertMsg);
    }
}
