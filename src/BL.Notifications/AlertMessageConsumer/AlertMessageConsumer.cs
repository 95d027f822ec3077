/*
 * Holds the settings of one activity report rule and renders every one of them as a single HTML
 * table row, with a bold label cell followed by its value cell for each member.
 */
namespace BL.Notifications.AlertMessageConsumer
{
    /// <summary>
    /// Has no access modifier, so it is internal to its assembly; the first seven members are
    /// auto-properties and the rest are public fields, and callers set and read both kinds the same
    /// way.
    /// </summary>
    class ActvtReportRules
    {
        public int iRuleId { get; set; }
        public string sStartTime { get; set; }
        public string sEndTime { get; set; }
        public int iAnalysisTypeId { get; set; }
        public string sRuleType { get; set; }
        public int iRuleThType { get; set; }
        public bool bUnconditionalRule { get; set; }
        public string sActvtType;
        public string sActvtLblType;
        /// <summary>
        /// Declared as a string, so ToString prints whatever text was stored here rather than a
        /// formatted number.
        /// </summary>
        public string iMinDuration;
        public string sRuleLbl;
        public string sRulePriodLbl;
        public int iGroupId;
        public int iGrade;
        public string sRuleTxtLow;
        public string sRuleTxtHigh;
        public string sRuleTxtNoActvt;
        public string sRuleTxtVryLow;
        public string sRuleTxtVryHigh;
        public string sRuleTxtNormal;
        public string sRuleUnits;

        /// <summary>
        /// Emits 21 label and value pairs, 42 td cells in all, in declaration order inside one tr
        /// element. The result is a row fragment only and contains no table element. A null string
        /// field becomes an empty cell, and bUnconditionalRule prints as True or False.
        /// </summary>
        public override string ToString()
        {
            // The verbatim interpolated string keeps its leading newline and indentation in the
            // result. The attributes use single quotes so that no double quotes need escaping
            // inside the @ string. Each value is inserted as its default text, so iRuleId 7 gives
            // <td>7</td>.
            return $@"
                <tr>
                    <td style='font-weight:bold'>iRuleId:</td>
                    <td>{this.iRuleId}</td>
                    <td style='font-weight:bold'>sStartTime:</td>
                    <td>{this.sStartTime}</td>
                    <td style='font-weight:bold'>sEndTime:</td>
                    <td>{this.sEndTime}</td>
                    <td style='font-weight:bold'>iAnalysisTypeId:</td>
                    <td>{this.iAnalysisTypeId}</td>
                    <td style='font-weight:bold'>sRuleType:</td>
                    <td>{this.sRuleType}</td>
                    <td style='font-weight:bold'>iRuleThType:</td>
                    <td>{this.iRuleThType}</td>
                    <td style='font-weight:bold'>bUnconditionalRule:</td>
                    <td>{this.bUnconditionalRule}</td>
                    <td style='font-weight:bold'>sActvtType:</td>
                    <td>{this.sActvtType}</td>
                    <td style='font-weight:bold'>sActvtLblType:</td>
                    <td>{this.sActvtLblType}</td>
                    <td style='font-weight:bold'>iMinDuration:</td>
                    <td>{this.iMinDuration}</td>
                    <td style='font-weight:bold'>sRuleLbl:</td>
                    <td>{this.sRuleLbl}</td>
                    <td style='font-weight:bold'>sRulePriodLbl:</td>
                    <td>{this.sRulePriodLbl}</td>
                    <td style='font-weight:bold'>iGroupId:</td>
                    <td>{this.iGroupId}</td>
                    <td style='font-weight:bold'>iGrade:</td>
                    <td>{this.iGrade}</td>
                    <td style='font-weight:bold'>sRuleTxtLow:</td>
                    <td>{this.sRuleTxtLow}</td>
                    <td style='font-weight:bold'>sRuleTxtHigh:</td>
                    <td>{this.sRuleTxtHigh}</td>
                    <td style='font-weight:bold'>sRuleTxtNoActvt:</td>
                    <td>{this.sRuleTxtNoActvt}</td>
                    <td style='font-weight:bold'>sRuleTxtVryLow:</td>
                    <td>{this.sRuleTxtVryLow}</td>
                    <td style='font-weight:bold'>sRuleTxtVryHigh:</td>
                    <td>{this.sRuleTxtVryHigh}</td>
                    <td style='font-weight:bold'>sRuleTxtNormal:</td>
                    <td>{this.sRuleTxtNormal}</td>
                    <td style='font-weight:bold'>sRuleUnits:</td>
                    <td>{this.sRuleUnits}</td>
                </tr>
            ";
        }
    }
}
