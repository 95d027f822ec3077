using System.Collections.Generic;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The batch job results handed to the panel command manager.
    /// </summary>
    public interface IPanelCommandManagerStateHandleResult
    {
        void Add(IPanelCommandManagerStateHandleResultItem item);
        List<IPanelCommandManagerStateHandleResultItem> Items { get; }
    }
}
