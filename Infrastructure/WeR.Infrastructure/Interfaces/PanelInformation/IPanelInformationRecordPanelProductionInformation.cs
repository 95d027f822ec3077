/*
 * Holds a panel's production data: board and bill-of-materials versions, radio frequency,
 * production line, week and year, support indicators, hardware revisions and serial number.
 */
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// The production information of a panel.
    /// </summary>
    public interface IPanelInformationRecordPanelProductionInformation
    {
        int Pcb { get; set; }
        int Bom { get; set; }
        /// <summary>
        /// Typed long, unlike the other numeric fields here.
        /// </summary>
        long RadioFrequency { get; set; }
        int ProductionLine { get; set; }
        int ProductionWeek { get; set; }
        int ProductionYear { get; set; }
        SupportIndicators SupportIndication { get; set; }
        int HardwareA2DVersion { get; set; }
        int HardwareDigitalRevision { get; set; }
        string SerialNumber { get; set; }
    }
}
