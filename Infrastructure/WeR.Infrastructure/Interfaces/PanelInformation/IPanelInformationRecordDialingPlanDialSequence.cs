using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A dial plan that dials a sequence of destinations.
    /// </summary>
    public interface IPanelInformationRecordDialingPlanDialSequence : IPanelInformationRecordDialingPlanItemBase
    {
        List<int> Sequence { get; set; }
        int NumberOfAttempts { get; set; }
    }
}
