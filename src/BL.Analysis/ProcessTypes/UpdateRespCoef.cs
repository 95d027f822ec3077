/*
 * Data holder pairing two string ids with an array of final records.
 */
using System.Data.SqlClient;
namespace BL.Analysis.ProcessTypes;

public class C_ActvtHistFinal {
  public string sCpId { get; set; }
  public string sDvId { get; set; }
  public C_CpDevFinal[] cActvtFinal { get; set; }
}
