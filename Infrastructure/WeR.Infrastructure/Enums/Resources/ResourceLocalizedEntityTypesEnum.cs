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
        EMAIL_TEMPLATES,
        LocalizedNotifications,
        LocalizedParamItems,
        MailTemplate,
        Push,
        PushNotification,
        ResetPasswordMail,
        adl_system_texts
    }
}
