using WeR.Infrastructure.Interfaces.ConfigurationFileCreation;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A dial plan item of a panel information file.
    /// </summary>
    public interface IPanelInformationRecordDialingPlanItemBase
    {
        AdlConfigFileDialerPlanSequenceTypeEnum SequenceType { get; set; }
    }
}
