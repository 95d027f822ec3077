using System;
using WeR.Infrastructure.Enums.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// An event a panel sent in answer to a batch file.
    /// </summary>
    public class BatchFileStateDataItem
    {
        public EHCP_EVENT EhcpEvent { get; set; }

        public Guid AlertRawId { get; set; }

        public DateTime PanelUtcTime { get; set; }
    }
}
