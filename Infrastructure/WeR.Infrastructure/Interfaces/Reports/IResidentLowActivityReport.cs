namespace WeR.Infrastructure.Interfaces.Reports
{
    /// <summary>
    /// A resident's low-activity report: its groups of rules that fired.
    /// </summary>
    public interface IResidentLowActivityReport : ICollection<IResidentLowActivityReportGroup>
    {
        int Sensitivity { get; set; }
        double Grade { get; set; }
    }
}
