using System;
using System.IO;
using System.Text.RegularExpressions;
using Npgsql;

namespace Adl.Tests.Infrastructure
{
    /// <summary>
    /// The tests' database on the local PostgreSQL (through its socket, as the user running the tests), made anew from
    /// Infrastructure/Database/schema.sql by each <see cref="Use"/>: a template is made from the schema once a run and the
    /// database copied from it. The program reads it through the setting ConnectionString. Tests that use it run in the
    /// "IocManager.Instance" collection, one at a time.
    /// </summary>
    internal static class TestDatabase
    {
        /// <summary>
        /// Connects over the local socket folder as the user running the tests, so the string
        /// carries no password.
        /// </summary>
        private static readonly string Server = "Host=/var/run/postgresql;Username=" + Environment.UserName;
        /// <summary>The checkout's folder (of Adl.csproj and Infrastructure/Database/schema.sql), up from the tests' build folder.</summary>
        internal static readonly DirectoryInfo Checkout = FindCheckout();

        /// <summary>adl_tests_ and the checkout's folder name, so that two checkouts' tests don't share a database.</summary>
        private static readonly string Name = "adl_tests_" + Regex.Replace(Checkout.Name.ToLowerInvariant(), "[^a-z0-9]", "_");

        /// <summary>
        /// Built once per process, on the first Use. The connection string is set only after the
        /// schema has loaded.
        /// </summary>
        private static readonly Lazy<string> Template = new Lazy<string>(() =>
        {
            var template = Name + "_template";
            // These run from the postgres database because a database can't be dropped while
            // connected to it. FORCE ends sessions that an earlier run left open.
            Run("postgres", $"DROP DATABASE IF EXISTS {template} WITH (FORCE)", $"CREATE DATABASE {template}");
            Run(template, File.ReadAllText(Path.Combine(Checkout.FullName, "Infrastructure", "Database", "schema.sql")));
            Environment.SetEnvironmentVariable("ConnectionString", Server + ";Database=" + Name);
            return template;
        });

        public static void Use()
        {
            // Copying from a template fails while anything is connected to the template, which is
            // why Run opens no pooled connections.
            Run("postgres", $"DROP DATABASE IF EXISTS {Name} WITH (FORCE)", $"CREATE DATABASE {Name} TEMPLATE {Template.Value}");
            // The program's pooled connections still point at the dropped database; clearing them
            // makes the next open reach the new copy.
            NpgsqlConnection.ClearAllPools();
        }

        private static DirectoryInfo FindCheckout()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Infrastructure", "Database", "schema.sql")))
            {
                dir = dir.Parent;
            }
            return dir;
        }

        /// <summary>Runs statements on the tests' database, e.g. to insert the rows a test needs.</summary>
        public static void Execute(params string[] statements) => Run(Name, statements);

        private static void Run(string database, params string[] statements)
        {
            // Unpooled, so disposing really closes the connection and it blocks neither the
            // template copy nor the next forced drop.
            using var connection = new NpgsqlConnection(Server + ";Pooling=false;Database=" + database);
            connection.Open();
            foreach (var statement in statements)
            {
                // Each statement runs on its own, outside a transaction block, as CREATE and DROP
                // DATABASE require.
                new NpgsqlCommand(statement, connection).ExecuteNonQuery();
            }
        }
    }
}
