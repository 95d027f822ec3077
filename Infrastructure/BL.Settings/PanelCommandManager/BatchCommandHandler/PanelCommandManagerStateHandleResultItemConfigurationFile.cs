/*
 * One panel's entry in a batch result. PanelId and AccountNumber are set directly, while Result is
 * private-set and changes only through ResultFromStateConditionMatchResult, which replaces it
 * outright.
 */
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.PanelCommandManager.BatchCommandHandler
{
    public class PanelCommandManagerStateHandleResultItemConfigurationFile : IPanelCommandManagerStateHandleResultItemConfigurationFile
    {
        public int PanelId { get; set; }
        public string AccountNumber { get; set; }
        public BatchFileStateDataConditionMatchResult Result { get; private set; }
        public void ResultFromStateConditionMatchResult(BatchFileStateDataConditionMatchResult result) => Result = result;
    }
}
