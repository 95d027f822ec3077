/*
 * A mutable list of a panel's combined bathroom-restroom room pairs.
 */
using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Reports.ADLProDayStory
{
    public interface IPanelCombinedInstalltionCollection : IList<IPanelCombinedInstalltion>
    {
    }
}
