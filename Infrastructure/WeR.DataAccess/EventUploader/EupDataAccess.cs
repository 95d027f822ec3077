/*
 * Loads the event uploader's configuration: subscribers, formatters, transmitters and filters,
 * each row mapped to its DTO. Both subscriber reads share SubscribersSql, which packs each
 * subscriber's filter links into one text column. ReadSubscriber splits that column back into
 * EupSubscriberFilterDto items, so a subscriber and its filters arrive in one query.
 */
using LORRITOR.EventUploader.Infrastructure.Interfaces;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using WeR.Infrastructure.Communication.EventUploader;

namespace WeR.DataAccess.EventUploader
{
    public class EupDataAccess : IEupDataAccess
    {
        // a subscriber with its filters as "FilterId:FilterOrder,..."
        private const string SubscribersSql =
            "SELECT s.*, (SELECT string_agg(CAST(f.FilterId AS varchar) || ':' || CAST(f.FilterOrder AS varchar), ',') FROM EupSubscriberFilters f WHERE f.SubscriberId = s.SubscriberId) AS Filters FROM EupSubscribers s";

        /// <summary>
        /// Extends the shared query, whose subscriber table is aliased s, with an id filter.
        /// </summary>
        public EupSubscriberManagerDto GetSubscriberById(int id) =>
            SqlDataAccess.QueryFirst(SubscribersSql + " WHERE s.SubscriberId = @Id", ReadSubscriber, ("Id", id));

        public IEnumerable<EupSubscriberManagerDto> GetAllSubscribers() => SqlDataAccess.Query(SubscribersSql, ReadSubscriber);

        public IEnumerable<EupFormatterDto> GetFormatters() =>
            SqlDataAccess.Query("SELECT FormatterId, ClassName, FormatterType FROM EupFormatters",
                r => new EupFormatterDto { Id = r.Value<int>("FormatterId"), ClassName = r.Value<string>("ClassName"), FormatterType = r.Value<EupFormatterTypesEnum>("FormatterType") });

        public IEnumerable<EupTransmitterDto> GetTransmitters() =>
            SqlDataAccess.Query("SELECT TransmitterId, ClassName FROM EupTransmitters",
                r => new EupTransmitterDto { Id = r.Value<int>("TransmitterId"), ClassName = r.Value<string>("ClassName") });

        public IEnumerable<EupFilterDto> GetFilters() =>
            SqlDataAccess.Query("SELECT FilterId, ClassName FROM EupFilters",
                r => new EupFilterDto { Id = r.Value<int>("FilterId"), ClassName = r.Value<string>("ClassName") });

        /// <summary>
        /// Example: Filters "3:1,7:2" gives filter 3 with order 1 and filter 7 with order 2. A
        /// subscriber with no filters gets NULL from string_agg, which is read as empty, giving an
        /// empty list. string_agg has no ORDER BY, so list order is not fixed; Order carries the
        /// intended sequence.
        /// </summary>
        private static EupSubscriberManagerDto ReadSubscriber(SqlDataReader r) => new EupSubscriberManagerDto
        {
            Id = r.Value<int>("SubscriberId"),
            FormatterId = r.Value<int>("FormatterId"),
            TransmitterId = r.Value<int>("TransmitterId"),
            HeartbeatFormatterId = r.Value<int?>("HeartbeatFormatterId"),
            HeartbeatTransmitterId = r.Value<int?>("HeartbeatTransmitterId"),
            MessageType = r.Value<string>("MessageType"),
            HeartBeatMessageType = r.Value<string>("HeartBeatMessageType"),
            LogicUnitId = r.Value<string>("LogicUnitId"),
            ServiceBrokerType = r.Value<string>("ServiceBrokerType"),
            ModuleIdentifier = r.Value<string>("ModuleIdentifier"),
            ServiceName = r.Value<string>("ServiceName"),
            ServiceIdentifier = r.Value<string>("ServiceIdentifier"),
            SubscriberFilters = (r.Value<string>("Filters") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(o => o.Split(':')).Select(o => new EupSubscriberFilterDto { FilterId = int.Parse(o[0]), Order = int.Parse(o[1]) }).ToList()
        };
    }
}
