namespace WeR.Infrastructure.Enums
{
    /// <summary>
    /// The forms a day-story report is built in; each names the registered raw-data report builder.
    /// </summary>
    public enum DailyReportDisplayTypesEnum
    {
        Basic,
        FullMultiDay
    }
}
