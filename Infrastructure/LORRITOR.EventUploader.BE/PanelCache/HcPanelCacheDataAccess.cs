/*
 * Reads each panel's event-uploader subscriber ids from EupPanelSubscribers. SQL Server's
 * string_agg joins a panel's ids into one comma-separated string, and Read splits that string back
 * into an int array.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using WeR.DataAccess;
using WeR.Infrastructure.Interfaces.EventUploader;

namespace LORRITOR.EventUploader.BE.PanelCache
{
    /// <summary>
    /// Each panel's event-uploader subscribers, from the table EupPanelSubscribers.
    /// </summary>
    public class HcPanelCacheDataAccess : IPanelCacheDataAccess
    {
        private const string PanelsSql = "SELECT PanelId, string_agg(CAST(SubscriberId AS varchar), ',') AS Subscribers FROM EupPanelSubscribers";

        /// <summary>
        /// The WHERE is put between the shared FROM text and GROUP BY, the order SQL requires, so
        /// only the asked panel's rows are grouped.
        /// </summary>
        public PanelSubscriberRegistration GetSinglePanelData(int panelId) =>
            SqlDataAccess.QueryFirst(PanelsSql + " WHERE PanelId = @PanelId GROUP BY PanelId", Read, ("PanelId", panelId));

        public IEnumerable<PanelSubscriberRegistration> GetAllPanelsData() => SqlDataAccess.Query(PanelsSql + " GROUP BY PanelId", Read);

        /// <summary>
        /// Rows (7, 3) and (7, 5) come back as PanelId 7 with "3,5", giving Subscribers [3, 5].
        /// string_agg without WITHIN GROUP fixes no order, so the array's order is not guaranteed.
        /// </summary>
        private static PanelSubscriberRegistration Read(SqlDataReader r) => new PanelSubscriberRegistration
        {
            PanelId = r.Value<int>("PanelId"),
            Subscribers = r.Value<string>("Subscribers").Split(',').Select(int.Parse).ToArray()
        };
    }
}
