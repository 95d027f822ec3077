// Stand-in for the panel command channel: the way the server's commands reach a panel in a resident's home (UDP over
// ethernet or cellular, or SMS; panels are devices and can't be had here). It refuses a malformed command (an unknown
// sending method, no account, no command code or identifier, a text over 160 characters by SMS) and writes each command
// it accepts as one JSON line to its outbox file, where a run can read what was sent to which panel.
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace PanelCommandChannel
{
    public class PanelCommandChannelClient
    {
        private static readonly object WriteLock = new object();
        private static readonly string[] SendingMethods = { "Sms", "UdpCellular", "UdpEthernet" };
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly string _outboxPath;

        public PanelCommandChannelClient(string outboxPath)
        {
            _outboxPath = outboxPath;
        }

        /// <summary>
        /// Sends the command, with its parameters, to the panel of the account; throws <see cref="ArgumentException"/> for a malformed command.
        /// </summary>
        public void Send(string sendingMethod, string panelAccount, long commandIdentifier, string commandCode, object parameters)
        {
            if (Array.IndexOf(SendingMethods, sendingMethod) < 0)
                throw new ArgumentException($"Unknown sending method '{sendingMethod}'", nameof(sendingMethod));
            if (string.IsNullOrWhiteSpace(panelAccount))
                throw new ArgumentException("No panel account", nameof(panelAccount));
            if (string.IsNullOrWhiteSpace(commandCode) || commandIdentifier <= 0)
                throw new ArgumentException("No command code or identifier", nameof(commandCode));
            var text = JsonSerializer.Serialize(parameters, JsonOptions);
            if (sendingMethod == "Sms" && text.Length > 160)
                throw new ArgumentException($"Command text of {text.Length} characters is too long for an SMS", nameof(parameters));

            var line = JsonSerializer.Serialize(new { sentUtc = DateTime.UtcNow, sendingMethod, panelAccount, commandIdentifier, commandCode, parameters }, JsonOptions);
            lock (WriteLock)
            {
                File.AppendAllText(_outboxPath, line + Environment.NewLine);
            }
        }
    }
}
