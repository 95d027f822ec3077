/*
 * Exposes combined panel installations through IPanelCombinedInstalltionCollection, backed by a
 * List.
 */
using System.Collections;
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Reports.ADLProDayStory;

namespace BL.Reports.AdlProDayStoryReport
{
  /// <summary>
  /// Adds no members of its own, so all its behaviour comes from List, which accepts duplicate and
  /// null entries.
  /// </summary>
  public class PanelCombinedInstalltionCollection : List<IPanelCombinedInstalltion>, IPanelCombinedInstalltionCollection, IList<IPanelCombinedInstalltion>, ICollection<IPanelCombinedInstalltion>, IEnumerable<IPanelCombinedInstalltion>, IEnumerable
  {
    /// <summary>
    /// Initializes a new instance of the PanelCombinedInstalltionCollection class.
    /// </summary>
    public PanelCombinedInstalltionCollection()
    {
    }
  }
}
