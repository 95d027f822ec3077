/*
 * Declares value types for activity history results. StaticWebReportCls nests the entry, report
 * and range structs. At top level, C_ActvtHistFinal pairs sCpId and sDvId with an array of
 * C_CpDevFinal rows. WebModules.cs imports StaticWebReportCls statically, which brings its nested
 * types into scope there.
 */
using System.Web.UI.WebControls;
using WeR.Infrastructure.Data;
using WeR.Infrastructure.Logging;
using WeR.Infrastructure.Logging.Entites;
using WeR.Infrastructure.AOP;
using static WeR.Infrastructure.Web.WebReportBase;
using WeR.Infrastructure.Algorithm.Calndr;


namespace BL.Analysis.ProcessTypes
{
	#region   StaticWebReportCls 

	class StaticWebReportCls
	{
		#region Attributes

		#endregion


		#region Methods

		#region _ctor

		[WeRLogicalUnit()]
		public StaticWebReportCls()
			: base()
		{

		}
		#endregion



		#endregion


		#region InnerClasses

		/// <summary>
		/// This is a struct, so a default instance has every field set to 0 or false, and
		/// assignment copies all five values.
		/// </summary>
		public struct C_ActvtHistEntry
		{
			#region Attributes

			[WeRPrimitivesOnly()] public int iStatus;

			[WeRPrimitivesOnly()] public int iActvtCount;
			[WeRPrimitivesOnly()] public int iXIndex;
            [WeRPrimitivesOnly()] public int iYIndex;

            [WeRPrimitivesOnly()] public bool bDyIndex;

            #endregion
        }
        #endregion

        /// <summary>
        /// sAvgGrade is a float and iAvgCnt an int; the four string members are null in a default
        /// instance.
        /// </summary>
        public struct S_OptimalHistRep
		{
			#region Attributes
			[WeRPrimitivesOnly()] public string sStartTime { get; set; }
			[WeRPrimitivesOnly()] public string sEndTime { get; set; }

			[WeRPrimitivesOnly()] public float sAvgGrade { get; set; }
			[WeRPrimitivesOnly()] public int iAvgCnt { get; set; }
			[WeRPrimitivesOnly()] public string sActvtCount { get; set; }

			[WeRPrimitivesOnly()] public string sOptCnfig { get; set; }
			#endregion
		}

		public struct S_DyWkHistRange
		{
			#region Attributes
			[WeRPrimitivesOnly()] public int iStartX { get; set; }
			[WeRPrimitivesOnly()] public int iEndX { get; set; }
			#endregion
		}
    }
	#endregion

    public struct C_ActvtHistFinal
    {
        #region Attributes
        [WeRPrimitivesOnly()] public string sCpId { get; set; }
        [WeRPrimitivesOnly()] public string sDvId { get; set; }

        /// <summary>
        /// Copying a C_ActvtHistFinal copies only this array reference, so both copies see the same
        /// rows; the array is null until assigned.
        /// </summary>
        [WeRPrimitivesOnly()] public C_CpDevFinal[] cActvtFinal { get; set; }
        #endregion
    }
    /// <summary>
    /// Rows are structs stored in an array, so cActvtFinal[i].bProced = true updates the row in
    /// place, while setting a property on a local copy does not.
    /// </summary>
    public struct C_CpDevFinal
    {
        #region Attributes
        [WeRPrimitivesOnly()] public string sStrt { get; set; }
        [WeRPrimitivesOnly()] public string sEnd { get; set; }
        [WeRPrimitivesOnly()] public float fGrade { get; set; }
        [WeRPrimitivesOnly()] public string sCount { get; set; }
        [WeRPrimitivesOnly()] public string sMnCnfg { get; set; }
        [WeRPrimitivesOnly()] public bool bProced { get; set; }
        #endregion
    }
}
