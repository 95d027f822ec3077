/*
 * Holds one activity report rule as plain mutable values: eight properties that read and write
 * private fields directly, plus two public fields, with no validation.
 */
namespace BL.Analysis.ProcessTypes
{
    internal class ActvtReportRules
    {
        private int _iRuleId;
        /// <summary>
        /// Times are kept as strings exactly as assigned; nothing here parses them, so any format
        /// or null passes through.
        /// </summary>
        private string _sStartTime;
        private string _sEndTime;
        private string _sMainStart;
        private string _sMainEnd;
        private int _iAnalysisTypeId;
        private string _sRuleType;
        /// <summary>
        /// Numbers left unset stay at their defaults, so a 0 here cannot be told apart from an
        /// explicit zero.
        /// </summary>
        private double _dHeuristicMargin;

        public int iRuleId
        {
            get { return _iRuleId; }
            set { _iRuleId = value; }
        }

        public string sStartTime
        {
            get { return _sStartTime; }
            set { _sStartTime = value; }
        }

        public string sEndTime
        {
            get { return _sEndTime; }
            set { _sEndTime = value; }
        }

        public string sMainStart
        {
            get { return _sMainStart; }
            set { _sMainStart = value; }
        }

        public string sMainEnd
        {
            get { return _sMainEnd; }
            set { _sMainEnd = value; }
        }

        public int iAnalysisTypeId
        {
            get { return _iAnalysisTypeId; }
            set { _iAnalysisTypeId = value; }
        }

        public string sRuleType
        {
            get { return _sRuleType; }
            set { _sRuleType = value; }
        }

        public double dHeuristicMargin
        {
            get { return _dHeuristicMargin; }
            set { _dHeuristicMargin = value; }
        }

        /// <summary>
        /// These are bare public string fields, so whoever reads the minimum duration must parse
        /// it.
        /// </summary>
        public string sActvtType;
        public string iMinDuration;
    }
}
