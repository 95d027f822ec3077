namespace ADLResources
{
    public enum ResourceType
    {
        SMS,
        Mail,
        ReportRules,
        HistoryEvents,
        Message,
        DEVICE,
        TranslationRule
    }
}
