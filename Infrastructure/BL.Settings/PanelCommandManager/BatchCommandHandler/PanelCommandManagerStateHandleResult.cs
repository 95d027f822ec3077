/*
 * Collects result items in the order they are added: Add appends to Items, a list created with the
 * object and never replaced, so duplicates are kept. SetCommandManagerJobResults then stores one
 * row for each item.
 */
using System.Collections.Generic;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class PanelCommandManagerStateHandleResult : IPanelCommandManagerStateHandleResult
    {
        public List<IPanelCommandManagerStateHandleResultItem> Items { get; } = new List<IPanelCommandManagerStateHandleResultItem>();
        public void Add(IPanelCommandManagerStateHandleResultItem item) => Items.Add(item);
    }
}
