using System;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.FtpManager
{
    public class BatchFileManager : IBatchFileManager
    {
        public Guid GetBatchIdByDbIdentifier(int batchDbIdentifier) => throw new NotImplementedException();
        public IBasePanelBatchFileData GetBatchFileDataByBatchDbIdentifier(int batchDbIdentifier) => throw new NotImplementedException();
        public void SetCommandManagerJobResults(IBasePanelBatchFileData batchData, IPanelCommandManagerStateHandleResult results) => throw new NotImplementedException();
    }
}
