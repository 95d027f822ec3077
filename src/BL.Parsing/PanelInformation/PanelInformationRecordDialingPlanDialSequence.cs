/*
 * Data holder for a dial-sequence dialing-plan item: an ordered integer list and an attempt count,
 * plus the inherited sequence type.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Configuration;
using WeR.Infrastructure.Extensions;
using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;
using WeR.Infrastructure.Interfaces.PanelInformation;
using WeR.Infrastructure.PanelInformation;

namespace BL.Parsing.PanelInformation;

public class PanelInformationRecordDialingPlanDialSequence : PanelInformationRecordDialingPlanItemBase, IPanelInformationRecordDialingPlanDialSequence
{
    /// <summary>
    /// The default! leaves this null until a caller assigns a list.
    /// </summary>
    public List<int> Sequence { get; set; } = default!;
    public int NumberOfAttempts { get; set; }

    public PanelInformationRecordDialingPlanDialSequence()
    {
    }
}
