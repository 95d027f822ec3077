/*
 * Holds the values of one report as plain properties, each reading and writing its own private
 * field with no checks or computation, so any relation between the stored numbers is kept by
 * whoever fills the object.
 */
using System.Collections.Generic;

namespace BL.Notifications.AlertMessageConsumer
{
    /// <summary>
    /// With no access modifier the class is internal, so only code in the same assembly can use it.
    /// </summary>
    class ActvtInfReport
    {
        private bool valid;
        /// <summary>
        /// Stays null until ReportGroups is assigned, so readers must check it before iterating.
        /// </summary>
        private List<ActvtInfGroup> reportGroups;
        private int sensitiveEventCount;
        private int alertCount;
        private int maxRuleGrade;
        private double ruleGradeCount;
        private double averageGrade;
        private double maxGradeValue;
        private double totalGrade;
        /// <summary>
        /// Both strings start as null on a new instance and stay so until their setters run.
        /// </summary>
        private string alertInfo;
        private string alertSeverity;

        /// <summary>
        /// Reads false on a new instance until something sets it.
        /// </summary>
        public bool bValid
        {
            set
            {
                valid = value;
            }
            get
            {
                return valid;
            }
        }
        public List<ActvtInfGroup> ReportGroups
        {
            set
            {
                // Keeps the caller's list reference rather than a copy, so later changes the
                // caller makes to that list show up here too.
                reportGroups = value;
            }
            get
            {
                return reportGroups;
            }
        }
        public int SensitiveEventCount
        {
            set
            {
                sensitiveEventCount = value;
            }
            get
            {
                return sensitiveEventCount;
            }
        }
        public int iAlrtCount
        {
            set
            {
                alertCount = value;
            }
            get
            {
                return alertCount;
            }
        }
        /// <summary>
        /// This grade is an int while the other grade values are doubles; mixing it into arithmetic
        /// with them promotes the result to double.
        /// </summary>
        public int iMaxRulGrd
        {
            set
            {
                maxRuleGrade = value;
            }
            get
            {
                return maxRuleGrade;
            }
        }
        public double iCntRulGrd
        {
            set
            {
                ruleGradeCount = value;
            }
            get
            {
                return ruleGradeCount;
            }
        }
        /// <summary>
        /// Stored as given; the class never recomputes it from the other grade fields, so it
        /// changes only through this setter.
        /// </summary>
        public double AverageGrade
        {
            set
            {
                averageGrade = value;
            }
            get
            {
                return averageGrade;
            }
        }
        public double dMaxValGrd
        {
            set
            {
                maxGradeValue = value;
            }
            get
            {
                return maxGradeValue;
            }
        }
        public double dTtlGrade
        {
            set
            {
                totalGrade = value;
            }
            get
            {
                return totalGrade;
            }
        }
        public string sAlrtInf
        {
            set
            {
                alertInfo = value;
            }
            get
            {
                return alertInfo;
            }
        }
        public string sAlrtSvrt
        {
            set
            {
                alertSeverity = value;
            }
            get
            {
                return alertSeverity;
            }
        }
    }
}
