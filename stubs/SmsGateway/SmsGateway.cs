// Stand-in for the SMS gateway that text messages are handed to (an outside service, can't be had here):
// it refuses a malformed phone number or an empty text, and writes each message it accepts as one JSON line
// to its outbox file, where a run can read what was sent.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace SmsGateway
{
    public class SmsGatewayClient
    {
        private static readonly object WriteLock = new object();
        private static readonly Regex PhoneNumber = new Regex(@"^\+?[0-9]{6,15}$");
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly string _outboxPath;

        public SmsGatewayClient(string outboxPath)
        {
            _outboxPath = outboxPath;
        }

        /// <summary>
        /// Sends the text; throws <see cref="ArgumentException"/> for a malformed phone number or an empty text.
        /// </summary>
        public void Send(string phoneNumber, string message)
        {
            if (phoneNumber == null || !PhoneNumber.IsMatch(phoneNumber))
                throw new ArgumentException($"Malformed phone number '{phoneNumber}'", nameof(phoneNumber));
            if (string.IsNullOrWhiteSpace(message))
                throw new ArgumentException("Empty text", nameof(message));

            var line = JsonSerializer.Serialize(new { sentUtc = DateTime.UtcNow, phoneNumber, message }, JsonOptions);
            lock (WriteLock)
            {
                File.AppendAllText(_outboxPath, line + Environment.NewLine);
            }
        }
    }
}
