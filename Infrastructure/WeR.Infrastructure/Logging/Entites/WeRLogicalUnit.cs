/*
 * Common is 0 and each later member is one more in declaration order; Logger prints a unit by its
 * name, not its number, so renaming a member changes log lines while reordering changes only the
 * numbers.
 */
namespace WeR.Infrastructure.Logging.Entites
{
    /// <summary>
    /// The logical unit (module) that writes a log line.
    /// </summary>
    public enum WeRLogicalUnit
    {
        Common = 0,
        WeR,
        BL,
        ADL,
        Analysis,
        AnalysisProcess,
        Analytics,
        ActionTriggerEngine,
        AdlMail,
        AdlSupplementaryShared,
        AffiliatedTransmitter,
        Alerts,
        BL_ANALYSIS,
        BL_Users_Monitoring,
        BLNotifications,
        /// <summary>
        /// Separate from BLNotifications above, with its own value and printed name; the same holds
        /// for BL_ANALYSIS and WERLOGICALUNIT_BL_ANALYSIS.
        /// </summary>
        bl_notifications,
        Biology,
        ConfigurationServer,
        DataAccess,
        Devices,
        Emails,
        Eup,
        EventUploader,
        g8,
        GenericAspectsMesssageHandlers,
        InstantAlerts,
        ItemProxy,
        MailSender,
        Notification,
        NotificationHandlerCpApplication,
        Notifications,
        P0111Analysis,
        Panel,
        Parsing,
        PossibleFall,
        Pusher,
        PushConfig,
        Scenario,
        SessionControls,
        UpdateAnalysisConstants,
        Users,
        WERLOGICALUNIT_BL_ANALYSIS
    }
}
