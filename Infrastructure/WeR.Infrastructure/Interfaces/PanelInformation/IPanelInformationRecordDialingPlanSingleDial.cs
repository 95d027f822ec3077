namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A dial plan that dials one destination.
    /// </summary>
    public interface IPanelInformationRecordDialingPlanSingleDial : IPanelInformationRecordDialingPlanItemBase
    {
        int? Destination { get; set; }
    }
}
