namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    /// <summary>
    /// What a day-story report hands to its caller.
    /// </summary>
    public interface IADLDayStoryReportOutputBase
    {
    }
}
