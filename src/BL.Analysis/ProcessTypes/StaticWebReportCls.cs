using DataAccess;
using RC.Infrastructure;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

using PostSharp.Patterns.Diagnostics;
using RC.Services;

namespace BL.Analysis.ProcessTypes;

/// <summary>
/// Excludes this class from PostSharp logging aspects applied at a wider scope.
/// </summary>
[Log(AttributeExclude = true)]
public class StaticWebReportCls {
  const    int HIST_REPORT_MAX_ROW   = 287;
  const  float HIST_LOWER_LIMIT_CND = 0.85f;

  S_OptimalHistRep [] optHistRep;
  S_DyWkHistRange  [] dyWkRng;

  #region << Public/D Function >>

  public S_OptimalHistRep[] sOptHistRep { get => optHistRep; set => optHistRep = value; }
  S_DyWkHistRange[]  iDyWkRng   { get => dyWkRng; set => dyWkRng = value; }

  #endregion

  #region<<<<< GetGrpMxSpan >>>>>
  /// <summary>
  /// 최대 그룹수 
  /// </summary>
  /// <returns>group count max</returns>
  string GetGrpMxSpan() {
    string sRtn = null;
    Phase1Cls eEquip = new Phase1Cls();
    sRtn = new XmlData(eEquip.Phase1FixedCnfig)
       .XmlRead("/fixed_cnfig/cd[id", eEquip.iXmlCnfigId, 12);
    return sRtn;
  }
  #endregion
  #region<<<<< Excel Chart >>>>>
  /// <summary>
  /// 엑셀파일을 닫는다.
  /// </summary>
  public void XlsClose() {
  }
  /// <summary>
  /// 활성 시트를 설정한다.
  /// </summary>
  /// <param name="sActiveSht">SAct Sheet</param>
  public void ActiveShtSelect(string sActiveSht) {
  }
  /// <summary>
  /// 셀(cell)의 값을 갱신한다.
  /// </summary>
  /// <param name="iRow">Write Row</param>
  /// <param name="iCol">Write Col</param>
  /// <param name="sValue">Write Value</param>
  public void SetVal(int iRow, int iCol, string sValue) {
  }
  /// <summary>
  /// PNG 차트 이미지를 생성한다.
  /// </summary>
  /// <param name="sChart">Chart name</param>
  /// <param name="sRangeSrt">Chart range start</param>
  /// <param name="sRangeEnd">Chart range end</param>
  /// <param name="sPubFileName">확장자를 제외한 파일명</param>
  public void ChartPublish(string sChart, string sRangeSrt, string sRangeEnd, string sPubFileName) {
  }

  #endregion<<<<< Excel Chart >>>>>

  #region << Created Column Route >>
  public void HistogamColUpdate(ref SqlDataReader DbRder) {
  }
  #endregion


  #region<<<<< Optimal Configuration >>>>>
  /// <summary>
  /// 활동 최적화 순서를 정한다.
  /// </summary>
  private void SortByGrade() {
    S_OptimalHistRep sTmp = new S_OptimalHistRep();
    bool bSwap = true;
    // Bubble sort into descending sAvgGrade order. The outer loop stops after the first pass that
    // makes no swap, so an already sorted array costs one pass and an empty or one-element array
    // costs none.
    for (int iX = 0; bSwap; iX++) {
      bSwap = false;
      // After pass iX, the last iX slots already hold the smallest grades, so the inner bound
      // shrinks by one each pass. With 4 entries, the passes compare 3, then 2, then 1 pairs.
      // sOptHistRep must not be null, since Count() throws on null.
      for (int iY = 0; iY < sOptHistRep.Count() - 1 - iX; iY++) {
        // The comparison is strict, so equal grades are never swapped and ties keep their incoming
        // order.
        if (sOptHistRep[iY].sAvgGrade < sOptHistRep[iY + 1].sAvgGrade) {
          sTmp = sOptHistRep[iY];
          sOptHistRep[iY] = sOptHistRep[iY + 1];
          sOptHistRep[iY + 1] = sTmp;
          bSwap = true;
        }
      }
    }
  }
  #endregion

  #region<<<<< HistGrade >>>>>
  /// <summary>
  /// 활동 최적화를 조회한다.
  /// </summary>
  /// <param name="sAccount">sAccount</param>
  /// <param name="sDevice">sDevice</param>
  /// <param name="sDyOfWk">sDyOfWk</param>
  /// <param name="sReportPath">sReport Path</param>
  public void HistGradePublish(string sAccount, string sDevice, string sDyOfWk, string sReportPath) {
  }
  /// <summary>
  /// C_Final Report
  ///</summary>
  /// <param name="pFinal"></param>
  public void FinalReport(C_ActvtHistFinal[] pFinal) {
  }
  /// <summary>
  /// 활동 원인을 조회한다.
  /// </summary>
  /// <param name="DbRder">SQL Data Reader</param>
  /// <param name="sAccount">sAccount</param>
  /// <param name="sDevice">sDevice</param>
  /// <param name="sDyOfWk">sDyOfWk</param>
  /// <param name="sReportPath">sReport Path</param>
  /// <param name="bFillEmpty">Empty Shift Fill</param>
  public void HistogramReport(ref SqlDataReader DbRder,   string  sAccount,        string   sDevice
                            , string        sDyOfWk,      string  sReportPath,     bool     bFillEmpty ) {
  }
  #endregion

  #region <<< Aspect Oriented Programming -- Temporary >>>
  #region <<< Declare >>>
  /// <summary>
  /// One optimal histogram report entry; SortByGrade orders these entries by sAvgGrade, highest
  /// first.
  /// </summary>
  public class S_OptimalHistRep {
    string startTime;
    string endTime;
    float avgGrade;
    int  avgCnt;
    string actvtCount;
    string optCnfig;

    public string sStartTime  { get => startTime; set => startTime = value; }
    public string sEndTime    { get => endTime; set => endTime = value; }
    public float  sAvgGrade   { get => avgGrade; set => avgGrade = value; }
    public int    AverageCount { get => avgCnt; set => avgCnt = value; }
    public string sActvtCount { get => actvtCount; set => actvtCount = value; }
    public string sOptCnfig   { get => optCnfig; set => optCnfig = value; }
  }

  public class S_DyWkHistRange {
    int startX;
    int endX;

    public int iStartX { get => startX; set => startX = value; }
    public int iEndX   { get => endX; set => endX = value; }
  }
  #endregion
  #endregion
}
