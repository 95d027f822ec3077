/*
 * Runs the built program as a separate dotnet process, the way a user would, and checks what
 * reaches its SMS consumer. Run starts the process with the settings as environment variables,
 * writes the message lines to its standard input and closes it, then collects standard output and
 * the exit code. The single test feeds one valid and one invalid SMS line. It then checks the
 * printed consumer results and the outbox file named by the SmsGatewayOutbox setting.
 */
using System;
using System.Diagnostics;
using System.IO;
using Adl.Tests.Infrastructure;
using Xunit;

namespace Adl.Tests.Start
{
    public class StartTests
    {
        /// <summary>
        /// The program as a user runs it: the container from CoreIocInstaller, the listeners, one message a line on standard input;
        /// settings given as environment variables.
        /// </summary>
        internal static (string Output, int ExitCode) Run(string input, params (string Name, string Value)[] settings)
        {
            // The test assembly runs from bin/<configuration>/<framework>, so the parent of the
            // base directory names the configuration. A Debug test run therefore starts the Debug
            // build of the program.
            var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            // The program's Adl.dll is taken from the checkout's own bin folder for the same
            // configuration and run through the dotnet host. All three streams are redirected so
            // the test can feed input and read the results.
            var start = new ProcessStartInfo("dotnet", Path.Combine(TestDatabase.Checkout.FullName, "bin", configuration, "net10.0", "Adl.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            // Each setting becomes an environment variable of the child process only; a name given
            // twice keeps the last value.
            foreach (var (name, value) in settings)
                start.Environment[name] = value;
            using var process = Process.Start(start);
            // Closing standard input after writing tells the program the input has ended, so it
            // can exit once the last line is handled.
            process.StandardInput.Write(input);
            process.StandardInput.Close();
            // Standard error is drained asynchronously with no handler, so a full error pipe
            // cannot block the child.
            process.BeginErrorReadLine();
            // Reading standard output starts before the wait, so the child never stalls on a full
            // output pipe while the test waits for it to exit.
            var output = process.StandardOutput.ReadToEndAsync();
            // After 60 s the whole process tree is killed, and the assertion below fails the test
            // instead of letting it hang.
            var exited = process.WaitForExit(60000);
            if (!exited)
                process.Kill(true);
            Assert.True(exited);
            return (output.Result, process.ExitCode);
        }

        [Fact]
        public void A_message_line_reaches_the_consumer_of_its_channel_and_its_response_is_printed()
        {
            var outbox = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".jsonl");

            // The second line has a phone number that is not a number, so only the first should be
            // sent.
            var (output, exitCode) = Run(
                "{\"channel\":\"SMS\",\"messageType\":\"ISmsMessagePayload\",\"payload\":{\"PhoneNumber\":\"+15550100\",\"Message\":\"Time for your walk\"}}\n" +
                "{\"channel\":\"SMS\",\"messageType\":\"ISmsMessagePayload\",\"payload\":{\"PhoneNumber\":\"not a number\",\"Message\":\"lost\"}}\n",
                ("SmsGatewayOutbox", outbox));

            // The program exits with 0 even though one message was refused.
            Assert.Equal(0, exitCode);
            Assert.Contains("SmsMessageSenderConsumer: Ok", output);
            Assert.Contains("SmsMessageSenderConsumer: PayloadNotSupported", output);
            // Only the accepted message is written to the outbox, one JSON line, with camel-case
            // property names.
            var sent = File.ReadAllLines(outbox);
            Assert.Single(sent);
            Assert.Contains("\"phoneNumber\":\"+15550100\",\"message\":\"Time for your walk\"", sent[0]);
        }
    }
}
