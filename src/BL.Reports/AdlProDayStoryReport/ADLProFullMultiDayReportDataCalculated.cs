/*
 * Holds raw day-story data for the pro and family multi-day reports and turns it into report
 * output on demand. Each class keeps whatever is assigned to RawDataCollection, and
 * ToReportUiResult passes it to a new output object's LoadData, so the property should be set
 * before converting.
 */
using WeR.Infrastructure.Interfaces.Panel;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport;

public class ADLProFullMultiDayReportDataCalculated :
    IFullMultiDayReportDataCalculated
{
    #region Implementation of IFullMultiDayReportDataCalculated

    private IDailyReportRawData _rawDataCollection;

    public IDailyReportRawData RawDataCollection
    {
        get => _rawDataCollection;
        set => _rawDataCollection = value;
    }

    /// <summary>
    /// Creates a fresh output on every call, so a later change to RawDataCollection only affects
    /// results produced after that change.
    /// </summary>
    public IADLDayStoryReportOutputBase ToReportUiResult()
    {
        var output = new ADLProMultiDayReportOutput();
        output.LoadData(RawDataCollection);
        return output;
    }

    #endregion
}

public class ADLFamilyFullMultiDayReportDataCalculated :
    IAdlFamilyFullMultiDayReportDataCalculated
{
    #region Implementation of IAdlFamilyFullMultiDayReportDataCalculated

    private IDayStoryResult _rawDataCollection;

    public IDayStoryResult RawDataCollection
    {
        get => _rawDataCollection;
        set => _rawDataCollection = value;
    }

    public IADLDayStoryReportOutputBase ToReportUiResult()
    {
        var output = new ADLFamilyMultiDayReportOutput();
        output.LoadData(RawDataCollection);
        return output;
    }

    #endregion
}
