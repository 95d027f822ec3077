/*
 * Checks JsonFilter in blacklist mode and with no mode set. Each case writes its settings through
 * EupSettings.Set under a subscriber id of its own and asks about a payload that carries only an
 * event code.
 */
using System.Collections.Concurrent;
using LORRITOR.EventUploader.BE.Filters;
using ServiceBroker.Infrastructure.Dto;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using Xunit;

namespace Adl.Tests.EventUploader
{
    [Collection("IocManager.Instance")]
    public class JsonFilterTests
    {
        /// <summary>
        /// A null filterMode deletes the variable, so the 9203 case runs with no FilterMode at all.
        /// </summary>
        private static JsonFilter CreateFilter(int subscriberId, string filterMode, string filterData)
        {
            EupSettings.Set("EUP_JsonFilter", subscriberId, "FilterMode", filterMode);
            EupSettings.Set("EUP_JsonFilter", subscriberId, "FilterData", filterData);
            return new JsonFilter { SubscriberId = subscriberId };
        }

        private static bool Allow(JsonFilter filter, string eventCode) =>
            filter.AllowSend(new EupSettings.Payload { EventCode = eventCode }, new ConcurrentDictionary<string, object>());

        [Theory]
        [InlineData(9202, "Blacklist")]
        [InlineData(9203, null)]
        public void Blacklist_and_no_mode_send_all_but_the_listed_events(int subscriberId, string filterMode)
        {
            var filter = CreateFilter(subscriberId, filterMode, "[{\"EventCode\":\"KEEP_ALIVE\"}]");

            // KEEP_ALIVE is listed and refused in both cases; PANIC is not listed and is sent.
            Assert.False(Allow(filter, "KEEP_ALIVE"));
            Assert.True(Allow(filter, "PANIC"));
        }
    }
}
