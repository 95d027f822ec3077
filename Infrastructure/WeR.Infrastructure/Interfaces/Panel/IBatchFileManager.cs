/*
 * Resolves a batch's Guid and file data from its database integer id, and stores command manager
 * job results for a batch.
 */
using System;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The batch files sent to panels.
    /// </summary>
    public interface IBatchFileManager
    {
        Guid GetBatchIdByDbIdentifier(int batchDbIdentifier);
        IBasePanelBatchFileData GetBatchFileDataByBatchDbIdentifier(int batchDbIdentifier);
        void SetCommandManagerJobResults(IBasePanelBatchFileData batchData, IPanelCommandManagerStateHandleResult results);
    }
}
