using System;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class PanelCommandManagerStateHandleResultItemConfigurationFile : IPanelCommandManagerStateHandleResultItemConfigurationFile
    {
        public int PanelId { get; set; }
        public string AccountNumber { get; set; }
        public void ResultFromStateConditionMatchResult(BatchFileStateDataConditionMatchResult result) => throw new NotImplementedException();
    }
}
