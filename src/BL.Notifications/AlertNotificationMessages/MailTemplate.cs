using System.Globalization;

namespace BL.Notifications.AlertNotificationMessages;

/// <summary>
/// Plain data holder with no validation; any property may be left null.
/// </summary>
public class MailTemplate
{
    /// 
    /// Template group ID 
    /// 
    public string TemplateGroupId { get; set; }
    /// 
    /// Defining Culture info
    /// 
    public CultureInfo Locale { get; set; }
    /// 
    /// Mail Subject
    /// 
    public string Subject { get; set; }
    /// 
    /// Mail Body 
    /// 
    public string Body { get; set; }
}
