using System;
using WeR.DataAccess;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.FtpManager
{
    public class BatchFileManager : IBatchFileManager
    {
        /// <summary>The batch of the number a panel names it by; Guid.Empty when there is none.</summary>
        public Guid GetBatchIdByDbIdentifier(int batchDbIdentifier) =>
            SqlDataAccess.Scalar<Guid>("SELECT BatchId FROM PanelBatchFiles WHERE BatchDbIdentifier = @BatchDbIdentifier", ("BatchDbIdentifier", batchDbIdentifier));
        public IBasePanelBatchFileData GetBatchFileDataByBatchDbIdentifier(int batchDbIdentifier) => throw new NotImplementedException();
        public void SetCommandManagerJobResults(IBasePanelBatchFileData batchData, IPanelCommandManagerStateHandleResult results) => throw new NotImplementedException();
    }
}
