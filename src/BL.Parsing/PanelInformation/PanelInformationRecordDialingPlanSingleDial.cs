/*
 * Data holder for a single-dial dialing-plan item, adding one optional destination to the
 * inherited sequence type.
 */
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.PanelInformation;

namespace BL.Parsing.PanelInformation;

public class PanelInformationRecordDialingPlanSingleDial : PanelInformationRecordDialingPlanItemBase, IPanelInformationRecordDialingPlanSingleDial
{
    /// <summary>
    /// Nullable, so null means no destination has been set.
    /// </summary>
    public int? Destination { get; set; }

    public PanelInformationRecordDialingPlanSingleDial()
    {
    }
}
