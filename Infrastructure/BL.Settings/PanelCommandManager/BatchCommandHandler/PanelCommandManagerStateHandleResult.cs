using System;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class PanelCommandManagerStateHandleResult : IPanelCommandManagerStateHandleResult
    {
        public void Add(IPanelCommandManagerStateHandleResultItem item) => throw new NotImplementedException();
    }
}
