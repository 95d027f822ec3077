using System;
using System.Linq;
using Newtonsoft.Json;
using WeR.DataAccess;
using WeR.Infrastructure.Infrastructure.Ioc;
using WeR.Infrastructure.Interfaces.Panel;

namespace BL.Settings.FtpManager
{
    public class BatchFileManager : IBatchFileManager
    {
        /// <summary>The batch of the number a panel names it by; Guid.Empty when there is none.</summary>
        public Guid GetBatchIdByDbIdentifier(int batchDbIdentifier) =>
            SqlDataAccess.Scalar<Guid>("SELECT BatchId FROM PanelBatchFiles WHERE BatchDbIdentifier = @BatchDbIdentifier", ("BatchDbIdentifier", batchDbIdentifier));
        /// <summary>The batch of the number a panel names it by, as the batch data registered for its kind; null when there is none.</summary>
        public IBasePanelBatchFileData GetBatchFileDataByBatchDbIdentifier(int batchDbIdentifier) => SqlDataAccess.QueryFirst(
            "SELECT BatchId, BatchType FROM PanelBatchFiles WHERE BatchDbIdentifier = @BatchDbIdentifier", r =>
            {
                var batchData = IocManager.Instance.Resolve<IBasePanelBatchFileData>(r.Value<PanelBatchFileCommandTypeEnum>("BatchType").ToDbString());
                batchData.BatchId = r.Value<Guid>("BatchId");
                return batchData;
            }, ("BatchDbIdentifier", batchDbIdentifier));
        /// <summary>Keeps each panel's result of the batch job (its status and the answers it rests on) for the panel command manager.</summary>
        public void SetCommandManagerJobResults(IBasePanelBatchFileData batchData, IPanelCommandManagerStateHandleResult results) => SqlDataAccess.Execute(
            "INSERT INTO PanelBatchFileResults (BatchId, PanelId, AccountNumber, BatchType, Status, Answers) " +
            "SELECT @BatchId, (r->>'PanelId')::int, r->>'AccountNumber', @BatchType, r->>'Status', r->>'Answers' FROM jsonb_array_elements(@Results::jsonb) r " +
            "ON CONFLICT (BatchId, PanelId) DO UPDATE SET AccountNumber = excluded.AccountNumber, Status = excluded.Status, Answers = excluded.Answers",
            ("BatchId", batchData.BatchId), ("BatchType", batchData.PanelBatchFileCommandType.ToDbString()),
            ("Results", JsonConvert.SerializeObject(results.Items.Select(o => new
            {
                o.PanelId, o.AccountNumber, Status = o.Result.Status.ToString(), Answers = JsonConvert.SerializeObject(o.Result.Items)
            }))));
    }
}
