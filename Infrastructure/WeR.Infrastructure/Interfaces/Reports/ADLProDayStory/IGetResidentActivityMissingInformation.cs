/*
 * One kind of missing information, named as a string, together with its list of intervals.
 */
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IGetResidentActivityMissingInformation
    {
        string MissingInfoType { get; set; }
        List<IGetResidentActivityMissingInformationInterval> Intervals { get; set; }
    }
}
