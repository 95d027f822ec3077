namespace WeR.Infrastructure.Interfaces.AdlEventModel
{
    /// <summary>
    /// The specific event of an alert raised by an activity rule.
    /// </summary>
    public interface IEHCP_EVENT_RULES_ALERT : IEHCP_EVENT_MESSAGE
    {
        /// <summary>
        /// The activity type number of the rule's activity.
        /// </summary>
        int ActivityType { get; set; }
        int RuleId { get; set; }
        string ActivityPeriodStartTime { get; set; }
        string ActivityPeriodEndTime { get; set; }
        string ActualValue { get; set; }
    }
}
