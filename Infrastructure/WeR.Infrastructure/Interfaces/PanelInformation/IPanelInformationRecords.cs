/*
 * A parsed panel information file, as IPanelInformationRecordsParser.Parse returns it and
 * IPanelInformationRecordsPostParsingActionExt.Handle receives it. It holds account, id and file
 * details, configuration, production data, version, header attributes, device items, and the
 * operator, dial plan and destination lists.
 */
using System;
using System.Collections.Generic;
using WeR.Infrastructure.Enums;

namespace WeR.Infrastructure.Interfaces.PanelInformation
{
    /// <summary>
    /// A parsed panel information file.
    /// </summary>
    public interface IPanelInformationRecords
    {
        string Account { get; set; }
        int PanelId { get; set; }
        uint FileId { get; set; }
        string FileName { get; set; }
        bool IsFirstTime { get; set; }
        IPanelInformationRecordPanelConfiguration PanelConfiguration { get; set; }
        IPanelInformationRecordPanelProductionInformation PanelProductionInformation { get; set; }
        IPanelInformationRecordPanelVersion PanelVersion { get; set; }
        /// <summary>
        /// These are get-only, so an implementation must create the collections itself, and
        /// consumers fill them rather than replace them.
        /// </summary>
        IPanelInformationRecordHeaderAttributeCollection PanelAttributes { get; }
        List<IPanelInformationRecordMobileOperator> MobileOperators { get; }
        List<IPanelInformationRecordDialingPlanItemBase> DialingPlans { get; }
        List<IPanelInformationRecordDialingDestination> DialingDestinations { get; }
        IPanelInformationRecordItemCollection Items { get; set; }
        PanelDeviceTypes PanelDeviceType { get; set; }
        Guid BatchId { get; set; }
        int BatchIdentifier { get; set; }
    }
}
