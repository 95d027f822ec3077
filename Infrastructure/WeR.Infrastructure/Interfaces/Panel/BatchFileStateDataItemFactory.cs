using System;
using WeR.Infrastructure.Interfaces.AdlEventModel;

namespace WeR.Infrastructure.Interfaces.Panel
{
    /// <summary>
    /// Makes the state items of a batch job from the events that answer it.
    /// </summary>
    public static class BatchFileStateDataItemFactory
    {
        /// <summary>
        /// The state item of an answering event; null when there is no event.
        /// </summary>
        public static BatchFileStateDataItem Factory(IEHCP_EVENT_MESSAGE specificEvent, Guid alertRawId, DateTime panelUtcTime)
        {
            if (specificEvent == null)
            {
                return null;
            }

            return new BatchFileStateDataItem { EhcpEvent = specificEvent.ehcpEvent, AlertRawId = alertRawId, PanelUtcTime = panelUtcTime };
        }
    }
}
