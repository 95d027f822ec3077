using System;
using System.IO;
using Npgsql;

namespace Adl.Tests.Analysis
{
    /// <summary>
    /// A database of its own for the analysis tests, made from Infrastructure/Database/schema.sql on the local PostgreSQL
    /// (through its socket, as the user running the tests; made anew at each run); SqlDatabase reads its connection string from the setting ConnectionString.
    /// </summary>
    internal static class AnalysisDatabase
    {
        private static readonly Lazy<string> Created = new Lazy<string>(() =>
        {
            var server = "Host=/var/run/postgresql;Username=" + Environment.UserName;
            const string name = "adl_tests_analysis";
            using (var connection = new NpgsqlConnection(server + ";Database=postgres"))
            {
                connection.Open();
                new NpgsqlCommand($"DROP DATABASE IF EXISTS {name} WITH (FORCE)", connection).ExecuteNonQuery();
                new NpgsqlCommand($"CREATE DATABASE {name}", connection).ExecuteNonQuery();
            }

            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Infrastructure", "Database", "schema.sql")))
            {
                dir = dir.Parent;
            }
            var connectionString = server + ";Database=" + name;
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();
                new NpgsqlCommand(File.ReadAllText(Path.Combine(dir.FullName, "Infrastructure", "Database", "schema.sql")), connection).ExecuteNonQuery();
            }
            Environment.SetEnvironmentVariable("ConnectionString", connectionString);
            return connectionString;
        });

        public static void Use() => _ = Created.Value;
    }
}
