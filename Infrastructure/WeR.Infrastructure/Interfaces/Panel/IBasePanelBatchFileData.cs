using System;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// A batch file sent to a panel.
    /// </summary>
    public interface IBasePanelBatchFileData
    {
        Guid BatchId { get; set; }
        PanelBatchFileCommandTypeEnum PanelBatchFileCommandType { get; }
    }
}
