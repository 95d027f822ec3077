/*
 * Checks that DefaultJsonTransmitter.Transmit throws TransmitterException when its subscriber has
 * no Url setting.
 */
using System.Collections.Concurrent;
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Transmitters;
using Xunit;

namespace Adl.Tests.EventUploader
{
    [Collection("IocManager.Instance")]
    public class DefaultJsonTransmitterTests
    {
        [Fact]
        public void Without_a_url_nothing_is_sent_and_it_throws()
        {
            // A null value deletes the variable, so no Url for subscriber 9304 is left from
            // elsewhere in the run.
            EupSettings.Set("EUP_DefaultJsonTransmitter", 9304, "Url", null);
            var transmitter = new DefaultJsonTransmitter { SubscriberId = 9304 };

            Assert.Throws<TransmitterException>(() => transmitter.Transmit("{}", new ConcurrentDictionary<string, object>()));
        }
    }
}
