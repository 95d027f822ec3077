/*
 * Tests AlarmEventReceivedStatusFilter's decision on payloads whose Data is JSON text. Each test
 * writes its rule list into the environment variable for its own subscriber id, so 9101 and 9102
 * keep the two tests' settings apart. It then builds the filter over a SystemParametersManager
 * constructed with null and calls AllowSend with a new, empty dictionary.
 */
using System.Collections.Concurrent;
using LORRITOR.EventUploader.Filters.AlarmReceiverEventStatusFilter;
using ServiceBroker.Infrastructure.Interfaces.Payloads;
using WeR.Infrastructure.SystemParameters;
using Xunit;

namespace Adl.Tests.EventUploader
{
    [Collection("IocManager.Instance")]
    public class AlarmEventReceivedStatusFilterTests
    {
        private static AlarmEventReceivedStatusFilter CreateFilter(int subscriberId, string filterData)
        {
            // The filter's rules are the subscriber's system parameter FilterData, here given through the environment.
            System.Environment.SetEnvironmentVariable($"EUP_AlarmReceiverEventReceivedStatusFilter__{subscriberId}__FilterData", filterData);
            return new AlarmEventReceivedStatusFilter(new SystemParametersManager(null)) { SubscriberId = subscriberId };
        }

        /// <summary>
        /// Only Data is set, so the rest of the payload stays null or zero for every call.
        /// </summary>
        private static bool Allow(AlarmEventReceivedStatusFilter filter, string data) =>
            filter.AllowSend(new EupSettings.Payload { Data = data }, new ConcurrentDictionary<string, object>());

        [Fact]
        public void Sends_only_statuses_with_an_allowing_rule()
        {
            var filter = CreateFilter(9101,
                "[{\"AlarmReceiverEventReceivedStatus\":\"Received\",\"Allow\":true},{\"AlarmReceiverEventReceivedStatus\":\"NotReceived\",\"Allow\":false}]");

            Assert.True(Allow(filter, "{\"Event\":{\"AlarmReceiverEventReceivedStatus\":\"Received\"}}"));
            Assert.False(Allow(filter, "{\"Event\":{\"AlarmReceiverEventReceivedStatus\":\"NotReceived\"}}"));
            // An event with no status field matches neither rule, so it is refused.
            Assert.False(Allow(filter, "{\"Event\":{\"Code\":\"AAI\"}}"));
        }

        [Fact]
        public void Without_rules_nothing_is_sent()
        {
            var filter = CreateFilter(9102, "[]");

            // An empty rule list refuses even a payload that carries a status.
            Assert.False(Allow(filter, "{\"AlarmReceiverEventReceivedStatus\":1}"));
        }
    }
}
