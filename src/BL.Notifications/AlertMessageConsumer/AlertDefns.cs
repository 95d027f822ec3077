/*
 * Holds the values of one activity alert rule and renders them as a single HTML table row. Each
 * value sits in a cell after a bold label cell, so a caller can join several rows into one table.
 */
using System;


using LORRITOR.Zeus.Core.Common.Extensions;
using LORRITOR.Zeus.MetaData.Model;
using LORRITOR.Zeus.Internal.Implementations.Basic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BL.Notifications;
using BL.Notifications.AlertMessageConsumer;

namespace BL.Notifications.AlertMessageConsumer
{
    /// <summary>
    /// Carries one alert's rule, period and activity values. No property is checked here, so the
    /// strings may be null and the ints may be zero.
    /// </summary>
    internal class ActvtAlrtInf
    {
        public int iReportRuleId { get; set; }
        public int iReportRuleGrd { get; set; }
        public String sReportRuleDt { get; set; }
        public String sReportRuleLbl { get; set; }
        public String sReportRuleVal { get; set; }
        public String sReportRuleInf { get; set; }
        public String sReportPriodLbl { get; set; }
        public String sReportPriodHrs { get; set; }
        public String sReportActvtLbl { get; set; }
        /// <summary>
        /// Server is a public field, not a property like the members above, and it fills the last
        /// value cell.
        /// </summary>
        public String Server;

        /// <summary>
        /// Builds one &lt;tr&gt; holding ten label/value cell pairs. A null string argument comes
        /// out as an empty cell.
        /// </summary>
        public override string ToString()
        {

            // The @ literal keeps its line breaks and indentation in the output. Placeholders {0}
            // to {9} take the arguments below by position, so reordering either list puts values
            // under the wrong labels.
            return String.Format(@"
                <tr>
                    <td style='font-weight:bold'>iReportRuleId:</td>
                    <td>{0}</td>
                    <td style='font-weight:bold'>iReportRuleGrd:</td>
                    <td>{1}</td>
                    <td style='font-weight:bold'>sReportRuleDt:</td>
                    <td>{2}</td>
                    <td style='font-weight:bold'>sReportRuleLbl:</td>
                    <td>{3}</td>
                    <td style='font-weight:bold'>sReportRuleVal:</td>
                    <td>{4}</td>
                    <td style='font-weight:bold'>sReportRuleInf:</td>
                    <td>{5}</td>
                    <td style='font-weight:bold'>sReportPriodLbl:</td>
                    <td>{6}</td>
                    <td style='font-weight:bold'>sReportPriodHrs:</td>
                    <td>{7}</td>
                    <td style='font-weight:bold'>sReportActvtLbl:</td>
                    <td>{8}</td>
                    <td style='font-weight:bold'>sSvrt:</td>
                    <td>{9}</td>
                </tr>
            ",
            iReportRuleId,
            iReportRuleGrd,
            sReportRuleDt,
            sReportRuleLbl,
            sReportRuleVal,
            sReportRuleInf,
            sReportPriodLbl,
            sReportPriodHrs,
            sReportActvtLbl,
            Server);
        }
        
    }
}
