/*
 * An indexed collection of the fired rules within one low-activity report.
 */
namespace WeR.Infrastructure.Interfaces.Reports
{
    public interface IResidentLowActivityReportGroup : ICollection<IResidentLowActivityReportGroupInfo>
    {
        int Index { get; set; }
    }
}
