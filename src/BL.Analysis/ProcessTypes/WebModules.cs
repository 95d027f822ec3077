/*
 * Defines IctivityHistOptimal, an internal class with no fields. Each of its public methods takes
 * an id list plus analysis, time and scale settings, and returns a string. Every method body
 * returns null at once, so callers get null whatever arguments they pass and must handle that
 * case. The methods share no state and can be called in any order.
 */
using System.Web.UI.WebControls;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.AOP;
using static WeR.Infrastructure.Web.WebReportBase;
using WeR.Infrastructure.Data;
using WeR.Infrastructure.Logging;
using static BL.Analysis.ProcessTypes.StaticWebReportCls;
using WeR.Infrastructure.Web;
using static System.Net.WebRequestMethods;
using WeR.Infrastructure.Algorithm.BL;
using WeR.Infrastructure.Reflection;
using WeR.Infrastructure.Algorithm;
using System.Linq.Expressions;
using LORRITOR.Zeus.BL.Performance.Web.LayOut;
using System.Web.UI.DataVisualization.Charting;
using MonetDB.Data.Types;
using LORRITOR.Zeus.BL.Performance.Analysis;
using PostSharp.Constraints;
using LORRITOR.Zeus.Core.Model;
using LORRITOR.Zeus.Core.Model.Domain.Equipment;
using LORRITOR.Zeus.BL.Performance.Core.Equipment;
using PostSharp.Aspects;
using PostSharp.Extensibility;
using PostSharp.Reflection;
using WeR.Infrastructure.Algorithm.Calndr;
using System.Drawing.Drawing2D;

namespace BL.Analysis.ProcessTypes
{
	#region IctivityHistOptimal

	/// <summary>
	/// Has only instance methods and no fields, so a single instance can serve every call.
	/// </summary>
	class IctivityHistOptimal
	{
		#region Attributes

		#endregion


		#region Methods

		#region ViewActvtAlgorithmHist

		/// <summary>
		/// Returns null without reading sIdList, the time range or any scale setting.
		/// </summary>
		[WeRLogicalUnit()]
		public string ViewActvtAlgorithmHist(string sIdList, int iAnalysisMode, int iAnalysisType, string sTmStrt, string sTmEnd, int iTmOffst, int iMaintTime, int iUnit, int iScale, int iResume,bool bMnthFilter)
		{
			return null;
		}
        #endregion

        #region ViewActvtHistOptimal

        [WeRLogicalUnit()]
        public string ViewActvtHistOptimal(string sIdList, int iAnalysisMode, int iAnalysisType, string sTmStrt, string sTmEnd, int iTmOffst, int iMaintTime, int iUnit, int iScale, int iResume, bool bMnthFilter)
        {
            return null;
        }
        #endregion

        #region ViewActvtHistOptimalMulti

        /// <summary>
        /// Unlike the sibling methods, takes an sConfig string in place of the analysis mode, type,
        /// start, end and offset parameters.
        /// </summary>
        [WeRLogicalUnit()]
        public string ViewActvtHistOptimalMulti(string sIdList, string sConfig, int iMaintTime, int iUnit, int iScale, int iResume, bool bMnthFilter)
        {
            return null;
        }
        #endregion

        #region ViewActvtHistOptimalSum

        /// <summary>
        /// Takes iWeekScale and iDayScale on top of the parameter set of ViewActvtHistOptimal, and
        /// like it returns null.
        /// </summary>
        [WeRLogicalUnit()]
        public string ViewActvtHistOptimalSum(string sIdList, int iAnalysisMode, int iAnalysisType, string sTmStrt, string sTmEnd, int iTmOffst, int iMaintTime, int iUnit, int iScale, int iWeekScale, int iDayScale, int iResume, bool bMnthFilter)
        {
            return null;
        }
        #endregion

        #region ViewActvtHistOptimalSumRange

        /// <summary>
        /// Has the same parameter list as ViewActvtHistOptimalSum, in the same order, and returns
        /// null without reading any of it.
        /// </summary>
        [WeRLogicalUnit()]
        public string ViewActvtHistOptimalSumRange(string sIdList, int iAnalysisMode, int iAnalysisType, string sTmStrt, string sTmEnd, int iTmOffst, int iMaintTime, int iUnit, int iScale, int iWeekScale, int iDayScale, int iResume, bool bMnthFilter)
        {
            return null;
        }
        #endregion

        #endregion
    }
	#endregion
}
