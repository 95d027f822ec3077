using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// The state of a batch job: the events the panel answered it with.
    /// </summary>
    public class BatchFileStateData
    {
        public PanelBatchFileCommandTypeEnum BatchType { get; set; }

        public List<BatchFileStateDataItem> Items { get; set; } = new List<BatchFileStateDataItem>();

        public static BatchFileStateData LoadFromDbString(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? new BatchFileStateData() : JsonConvert.DeserializeObject<BatchFileStateData>(value);
        }

        public string ToDbString()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Adds the item unless the same alert is already kept.
        /// </summary>
        public void AddItem(BatchFileStateDataItem item)
        {
            if (Items.All(o => o.AlertRawId != item.AlertRawId))
            {
                Items.Add(item);
            }
        }

        /// <summary>
        /// The batch job is complete once the panel answered it; in progress until then.
        /// </summary>
        public BatchFileStateDataConditionMatchResult IsBatchStateChangeConditionMet(IBasePanelBatchFileData batchData, int panelId, string account)
        {
            return new BatchFileStateDataConditionMatchResult
            {
                Status = Items.Any() && batchData.PanelBatchFileCommandType == BatchType
                    ? BatchFileStateDataConditionMatchResultTypesEnum.Complete
                    : BatchFileStateDataConditionMatchResultTypesEnum.InProgress,
                Items = Items.ToList()
            };
        }
    }
}
