/*
 * Sends each serialized message as one e-mail. The first Transmit reads the subscriber's
 * recipients and subject and sets up the sender, and every later call reuses them. A heartbeat
 * transmitter reads the HB_-prefixed parameters instead.
 */
using LORRITOR.EventUploader.Common;
using LORRITOR.EventUploader.Common.Interfaces;
using System.Collections.Concurrent;
using WeR.Infrastructure.Configuration.Email;
using WeR.Infrastructure.SystemParameters;

namespace LORRITOR.EventUploader.Transmitters.Email
{
    /// <summary>
    /// Mails the message to the subscriber's recipients (system parameters of EUP_EmailTransmitter: Recipients, comma
    /// separated, and Subject; HB_Recipients and HB_Subject for heartbeats) through the e-mail sender, over the SMTP server
    /// of the subscriber's EmailTransmitterConfiguration parameters; read, and the sender set up, on the first transmit.
    /// </summary>
    public class EmailTransmitter : ITransmitter<string>
    {
        private const string CallerName = "EUP_EmailTransmitter";
        private const string HeartbeatPrefixKey = "HB_";
        private readonly ISystemParametersManager _systemParametersManager;
        private readonly IEmailSender _emailSender;
        /// <summary>
        /// Stays null until set-up succeeds and doubles as the set-up flag. It is assigned last, so
        /// a throw earlier in set-up makes the next Transmit try again.
        /// </summary>
        private string _recipients;
        private string _subject;

        public EmailTransmitter(ISystemParametersManager systemParametersManager, IEmailSender emailSender)
        {
            _systemParametersManager = systemParametersManager;
            _emailSender = emailSender;
        }

        public int SubscriberId { get; set; }
        public bool IsHeartbeatTransmitter { get; set; }

        public bool Transmit(string serializedMessage, ConcurrentDictionary<string, object> state)
        {
            if (_recipients == null)
            {
                // For a heartbeat transmitter of subscriber 12 the key read is HB_Recipients under
                // EUP_EmailTransmitter and "12"; for any other transmitter it is Recipients.
                var prefix = IsHeartbeatTransmitter ? HeartbeatPrefixKey : string.Empty;
                if (!_systemParametersManager.Get(new SystemParameterKey(prefix + "Recipients", CallerName, SubscriberId.ToString()), out string recipients))
                    throw new TransmitterException($"EmailTransmitter - Transmit - no recipients, SubscriberId {SubscriberId}");
                // Unlike the recipients read, this read's result is not checked, so a missing
                // subject does not stop the send; "Event" is passed along with the key.
                _systemParametersManager.Get(new SystemParameterKey(prefix + "Subject", CallerName, SubscriberId.ToString()), out _subject, "Event");
                _emailSender.Init(new EmailServiceConfigurationLoadingParametersEmailTransmitter { SubscriberId = SubscriberId.ToString() });
                _recipients = recipients;
            }

            // Recipients are split on commas with no trimming, so "A, B" gives "A" and " B". A
            // failed send throws with the sender's error message, so true is the only value
            // returned.
            var response = _emailSender.SendWithResponse(_subject, serializedMessage, EmailRecipientsDto.GetNewInstance(_recipients.Split(',')));
            if (!response.Success)
                throw new TransmitterException($"EmailTransmitter - Transmit - {response.ErrorMessage}, SubscriberId {SubscriberId}");
            return true;
        }
    }
}
