using System;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class PanelCommandManagerStateHandleResultItemRsu : IPanelCommandManagerStateHandleResultItemRsu
    {
        public int PanelId { get; set; }
        public string AccountNumber { get; set; }
        public void ResultFromStateConditionMatchResult(BatchFileStateDataConditionMatchResult result) => throw new NotImplementedException();
    }
}
