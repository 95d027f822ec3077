using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Adl.Tests.Infrastructure;
using netDumbster.smtp;
using Npgsql;

namespace Adl.Tests.Users
{
    /// <summary>
    /// The affiliated alarm centre on 127.0.0.1 (a free port): it records each request as "METHOD /path body" and answers
    /// with the status <see cref="Answer"/> gives it; the alarm-centre connection setting points at it.
    /// </summary>
    internal sealed class AlarmCentre : IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();
        public Func<string, HttpStatusCode> Answer { get; set; } = request => HttpStatusCode.OK;
        public string Url { get; }

        public AlarmCentre()
        {
            _listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/";
            TestDatabase.Execute($"INSERT INTO SystemParameters VALUES ('Affiliated', 'AffiliatedDefault', 'Url', '{Url}')");
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (true)
            {
                using var client = await _listener.AcceptTcpClientAsync();
                using var stream = client.GetStream();
                var reader = new StreamReader(stream);
                var requestLine = reader.ReadLine().Split(' ');
                var length = 0;
                for (var header = reader.ReadLine(); !string.IsNullOrEmpty(header); header = reader.ReadLine())
                    if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                        length = int.Parse(header.Substring(15).Trim());
                var body = new char[length];
                reader.ReadBlock(body, 0, length);
                var request = $"{requestLine[0]} {requestLine[1]} {new string(body)}".TrimEnd();
                Requests.Enqueue(request);
                var answer = System.Text.Encoding.ASCII.GetBytes($"HTTP/1.1 {(int)Answer(request)} X\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
                await stream.WriteAsync(answer);
            }
        }

        public void Dispose() => _listener.Stop();
    }

    /// <summary>An SMTP server on 127.0.0.1 (netDumbster, a free port) that the program's mail settings point at.</summary>
    internal sealed class MailBox : IDisposable
    {
        private readonly SimpleSmtpServer _server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build();

        public MailBox()
        {
            TestDatabase.Execute("INSERT INTO SystemParameters VALUES ('AlertMailTemplate', 'Default', 'SmtpServer', '127.0.0.1'), " +
                $"('AlertMailTemplate', 'Default', 'SmtpPort', '{_server.Configuration.Port}'), ('AlertMailTemplate', 'Default', 'EnableSsl', 'false'), " +
                "('AlertMailTemplate', 'Default', 'User', ''), ('AlertMailTemplate', 'Default', 'Passwd', ''), " +
                "('AlertMailTemplate', 'Default', 'MailSenderAddress', 'noreply@care.example'), ('AlertMailTemplate', 'Default', 'MailFormat', 'html')");
        }

        /// <summary>The mails received, waiting (5 s at most) for the number expected: the program sends them in the background.</summary>
        public MailMessage[] Received(int expected)
        {
            SpinWait.SpinUntil(() => _server.ReceivedEmailCount >= expected, TimeSpan.FromSeconds(5));
            return _server.ReceivedEmail.Select(o => MailMessageMimeParser.ParseMessage(o.Data)).ToArray();
        }

        public void Dispose() => _server.Dispose();
    }

    /// <summary>Reads the tests' database (the program's setting ConnectionString).</summary>
    internal static class Rows
    {
        /// <summary>The first column of the first row, as text (null for none or NULL).</summary>
        public static string Scalar(string sql)
        {
            using var connection = new NpgsqlConnection(Environment.GetEnvironmentVariable("ConnectionString"));
            connection.Open();
            return new NpgsqlCommand(sql, connection).ExecuteScalar()?.ToString();
        }
    }
}
