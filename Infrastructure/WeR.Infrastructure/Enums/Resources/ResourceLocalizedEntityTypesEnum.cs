namespace WeR.Infrastructure.Enums.Resources
{
    /// <summary>
    /// The kind of text a localized resource holds.
    /// </summary>
    public enum ResourceLocalizedEntityTypesEnum
    {
        SMS = 1,
        Emails,
        ReportRules,
        HistoryEvents,
        ActivityType,
        /// <summary>The e-mail texts under the name the alert e-mails read them by (ResourceHelper loads them as <see cref="Emails"/>).</summary>
        EMAIL_TEMPLATES = Emails,
        LocalizedNotifications = 7,
        LocalizedParamItems,
        MailTemplate,
        Push,
        PushNotification,
        ResetPasswordMail,
        adl_system_texts
    }
}
