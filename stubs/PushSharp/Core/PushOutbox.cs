// Stand-in for PushSharp (not served): where the stand-in push services "deliver" to.
// Each push service appends one JSON line per accepted notification to <folder>/<service>.jsonl; the folder is the
// setting PushSharpOutbox (environment variable), by default push-outbox under the temp directory. The file
// <folder>/expired.txt, when present, lists (one a line) the device tokens the push services no longer know.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PushSharp.Core
{
    public static class PushOutbox
    {
        private static readonly object Locker = new object();

        public static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("PushSharpOutbox");
                return string.IsNullOrWhiteSpace(folder) ? Path.Combine(Path.GetTempPath(), "push-outbox") : folder;
            }
        }

        public static void Write(string service, JObject line)
        {
            lock (Locker)
            {
                Directory.CreateDirectory(Folder);
                File.AppendAllText(Path.Combine(Folder, service + ".jsonl"), line.ToString(Newtonsoft.Json.Formatting.None) + Environment.NewLine);
            }
        }

        public static string[] ExpiredTokens()
        {
            var file = Path.Combine(Folder, "expired.txt");
            lock (Locker)
            {
                return File.Exists(file)
                    ? File.ReadAllLines(file).Select(o => o.Trim()).Where(o => o.Length > 0).ToArray()
                    : new string[0];
            }
        }

        public static DateTime ExpiredSince()
        {
            return File.GetLastWriteTimeUtc(Path.Combine(Folder, "expired.txt"));
        }
    }
}
