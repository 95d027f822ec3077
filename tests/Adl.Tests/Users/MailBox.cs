using System;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading;
using Adl.Tests.Infrastructure;
using netDumbster.smtp;

namespace Adl.Tests.Users
{
    /// <summary>An SMTP server on 127.0.0.1 (netDumbster, a free port) that the program's mail settings point at.</summary>
    internal sealed class MailBox : IDisposable
    {
        /// <summary>
        /// A random free port on loopback, so runs do not clash over a fixed SMTP port.
        /// </summary>
        private readonly SimpleSmtpServer _server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();

        public MailBox()
        {
            // The program's default mail settings point at this server, with no SSL and empty
            // credentials.
            TestDatabase.Execute("INSERT INTO SystemParameters VALUES ('AlertMailTemplate', 'Default', 'SmtpServer', '127.0.0.1'), " +
                $"('AlertMailTemplate', 'Default', 'SmtpPort', '{_server.Configuration.Port}'), ('AlertMailTemplate', 'Default', 'EnableSsl', 'false'), " +
                "('AlertMailTemplate', 'Default', 'User', ''), ('AlertMailTemplate', 'Default', 'Passwd', ''), " +
                "('AlertMailTemplate', 'Default', 'MailSenderAddress', 'noreply@care.example'), ('AlertMailTemplate', 'Default', 'MailFormat', 'html')");
        }

        /// <summary>The mails received, waiting (5 s at most) for the number expected: the program sends them in the background.</summary>
        public MailMessage[] Received(int expected)
        {
            // SpinUntil gives up after 5 s without throwing; fewer mails than expected then show
            // up as a failed assertion in the caller.
            SpinWait.SpinUntil(() => _server.ReceivedEmailCount >= expected, TimeSpan.FromSeconds(5));
            // Each mail is parsed from its raw data, so subject, recipients and body can be
            // compared.
            return _server.ReceivedEmail.Select(o => MailMessageMimeParser.ParseMessage(o.Data)).ToArray();
        }

        public void Dispose() => _server.Dispose();
    }
}
