using System.Collections.Generic;
using System.Data;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;
using PostSharp.Aspects;
using PostSharp.Serialization;
using PostSharp.Extensibility;

namespace BL.Reports.AdlProDayStoryReport
{
  /// <summary>
  /// Pair of room ids read from a data row. LogAspect wraps every getter and setter.
  /// </summary>
  public class PanelCombinedInstalltion : IPanelCombinedInstalltion
  {
    private int bathroomRoomId;
    private int restroomRoomId;

    /// <inheritdoc />
    public int BathroomRoomId
    {
      [LogAspect()] get => this.bathroomRoomId;
      [LogAspect()] set => this.bathroomRoomId = value;
    }

    /// <inheritdoc />
    public int RestroomRoomId
    {
      [LogAspect()] get => this.restroomRoomId;
      [LogAspect()] set => this.restroomRoomId = value;
    }

    /// <summary>
    /// Parse every row of DataRowCollection into a PanelCombinedInstalltion.
    /// </summary>
    /// <param name="rows">DataRowCollection to parse</param>
    /// <returns>PanelCombinedInstalltion array parsed from the rows</returns>
    public static PanelCombinedInstalltion[] ParseEventDataRows(
      DataRowCollection rows)
    {
      List<PanelCombinedInstalltion> panelCombinedInstalltionList = new List<PanelCombinedInstalltion>();
      for (int index = 0; index < rows.Count; ++index)
      {
        PanelCombinedInstalltion obj = new PanelCombinedInstalltion();
        PanelCombinedInstalltion.ParseDataRow(rows[index], obj);
        panelCombinedInstalltionList.Add(obj);
      }
      return panelCombinedInstalltionList.ToArray();
    }

    /// <summary>
    /// Assign data row values to PanelCombinedInstalltion attributes.
    /// </summary>
    /// <param name="row">Data row holding the BathroomId and RestroomId columns</param>
    /// <param name="obj">PanelCombinedInstalltion to fill</param>
    public static void ParseDataRow(DataRow row, PanelCombinedInstalltion obj)
    {
      // Both columns must exist and hold integer text. DBNull becomes an empty string, and
      // int.Parse then throws FormatException.
      obj.BathroomRoomId = int.Parse(row["BathroomId"].ToString());
      obj.RestroomRoomId = int.Parse(row["RestroomId"].ToString());
    }
  }
}
