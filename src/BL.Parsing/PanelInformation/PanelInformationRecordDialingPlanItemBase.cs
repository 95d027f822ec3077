/*
 * Shared base for dialing-plan items, holding only the sequence type that the dial-sequence and
 * single-dial records both inherit.
 */
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Extensions;
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.PanelInformation;

namespace BL.Parsing.PanelInformation;

public abstract class PanelInformationRecordDialingPlanItemBase : IPanelInformationRecordDialingPlanItemBase
{
    public AdlConfigFileDialerPlanSequenceTypeEnum SequenceType { get; set; }

    /// <summary>
    /// Protected, so only derived items can be created.
    /// </summary>
    protected PanelInformationRecordDialingPlanItemBase()
    {
    }
}
