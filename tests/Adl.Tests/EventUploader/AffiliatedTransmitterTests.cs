using System.Collections.Concurrent;
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Transmitters.Affiliated;
using WeR.Infrastructure.Communication.Affiliated;
using WeR.Infrastructure.Interfaces.ExternalParty.Communication.Affiliated;
using Xunit;

namespace Adl.Tests.EventUploader
{
    public class AffiliatedTransmitterTests
    {
        private class AlarmCentre : IAffiliatedHandler
        {
            public (string Configuration, string CsNumber, string Message, bool IsStBroadcast) Sent;

            public bool SendAffiliatedAlarmApi(string affiliatedConfiguration, string csNumber, string message, bool isStBroadcast)
            {
                Sent = (affiliatedConfiguration, csNumber, message, isStBroadcast);
                return true;
            }

            public bool IsAccountExist(string account) => false;
            public bool AccountCreate(AffiliatedAccountCreateRequestParameters parameters) => false;
            public bool ActivateAccount(string account) => false;
            public bool UpdateMobilePhoneNumber(AffiliatedMobilePhoneNumberHandlerRequestParameters parameters) => false;
        }

        private static (string Configuration, string CsNumber, string Message, bool IsStBroadcast) Transmit(int subscriberId, string message)
        {
            EupSettings.Set("EUP_AffiliatedTransmitter", subscriberId, "AffiliatedConfiguration", null);
            var centre = new AlarmCentre();
            var transmitter = new AffiliatedTransmitter(centre) { SubscriberId = subscriberId };

            Assert.True(transmitter.Transmit(message, new ConcurrentDictionary<string, object>()));
            return centre.Sent;
        }

        [Fact]
        public void A_heartbeat_broadcast_goes_under_its_CsNo()
        {
            var message = "{\"CsNo\":\"77001\",\"EventCode\":\"HRT\"}";

            var sent = Transmit(9401, message);

            Assert.Equal(("AffiliatedDefault", "77001", message, true), sent);
        }

        [Fact]
        public void An_event_goes_under_its_account()
        {
            var message = "{\"Account\":\"55002\",\"EventCode\":\"PANIC\"}";

            var sent = Transmit(9402, message);

            Assert.Equal(("AffiliatedDefault", "55002", message, false), sent);
        }

        [Fact]
        public void An_empty_message_is_refused()
        {
            var transmitter = new AffiliatedTransmitter(new AlarmCentre());

            Assert.Throws<TransmitterException>(() => transmitter.Transmit(" ", new ConcurrentDictionary<string, object>()));
        }
    }
}
