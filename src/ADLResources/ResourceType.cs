/*
 * Selects the resource set used for lookups; the last three members reuse existing values.
 */
namespace ADLResources
{
    public enum ResourceType
    {
        SMS,
        Mail,
        ReportRules,
        HistoryEvents,
        Message = SMS,
        DEVICE = Mail,
        TranslationRule = SMS
    }
}
