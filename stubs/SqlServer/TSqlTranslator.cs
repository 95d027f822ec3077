// Stand-in for SQL Server's System.Data.SqlClient: turns the T-SQL that the product sends into PostgreSQL.
//
// Names: brackets are dropped ([ActvtTbl] -> ActvtTbl) and the schema prefix dbo. with them; no name is ever quoted,
// so PostgreSQL folds every table, column, sequence and procedure name to lower case. Infrastructure/Database/schema.sql
// writes its names unquoted as well (in the product's spelling, which PostgreSQL folds the same way), and readers find
// columns by name without regard to case.
//
// Only what the product sends is translated; everything else goes through as written:
//   SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;  -> dropped (PostgreSQL reads committed rows at least)
//   SELECT TOP n / TOP (n) ...                       -> SELECT ... LIMIT n
//   SCOPE_IDENTITY()                                 -> lastval()
//   NEXT VALUE FOR dbo.seq                           -> nextval('seq')
//   GETDATE() / GETUTCDATE()                         -> LOCALTIMESTAMP / (now() AT TIME ZONE 'utc')
//   ISNULL( / STDEV(                                 -> COALESCE( / STDDEV_SAMP(
//   DATEPART(hh, x), DATENAME, DATEADD, DATEDIFF     -> datepart('hh', x), ... (functions in schema.sql)
//   CONVERT(varchar, x, style) / CONVERT(float, x)   -> tsql_varchar(x, style) / tsql_float(x) (functions in schema.sql)
//   a stored procedure (CommandType.StoredProcedure) -> CALL name(@p, ...), or SELECT * FROM name(@p, ...) when read
// String literals are left as they are.
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.SqlClient
{
    internal static class TSqlTranslator
    {
        private static readonly (Regex Pattern, string Replacement)[] Rules =
        {
            (new Regex(@"\bSET\s+TRANSACTION\s+ISOLATION\s+LEVEL\s+(READ\s+\w+|REPEATABLE\s+READ|SERIALIZABLE|SNAPSHOT)\s*;?", RegexOptions.IgnoreCase), ""),
            (new Regex(@"\[([^\]]*)\]"), "$1"),
            (new Regex(@"\bdbo\.", RegexOptions.IgnoreCase), ""),
            (new Regex(@"\bNEXT\s+VALUE\s+FOR\s+([\w.]+)", RegexOptions.IgnoreCase), "nextval('$1')"),
            (new Regex(@"\bSCOPE_IDENTITY\s*\(\s*\)", RegexOptions.IgnoreCase), "lastval()"),
            (new Regex(@"\bGETDATE\s*\(\s*\)", RegexOptions.IgnoreCase), "LOCALTIMESTAMP"),
            (new Regex(@"\bGETUTCDATE\s*\(\s*\)", RegexOptions.IgnoreCase), "(now() AT TIME ZONE 'utc')"),
            (new Regex(@"\bISNULL\s*\(", RegexOptions.IgnoreCase), "COALESCE("),
            (new Regex(@"\bSTDEV\s*\(", RegexOptions.IgnoreCase), "STDDEV_SAMP("),
            (new Regex(@"\b(DATEPART|DATENAME|DATEADD|DATEDIFF)\s*\(\s*(\w+)\s*,", RegexOptions.IgnoreCase), "$1('$2',"),
            (new Regex(@"\bCONVERT\s*\(\s*n?varchar\s*(\(\s*\d+\s*\))?\s*,", RegexOptions.IgnoreCase), "tsql_varchar("),
            (new Regex(@"\bCONVERT\s*\(\s*float\s*,", RegexOptions.IgnoreCase), "tsql_float("),
        };

        private static readonly Regex Top = new Regex(@"\bTOP\s*\(?\s*(\d+)\s*\)?", RegexOptions.IgnoreCase);

        /// <summary>The PostgreSQL form of a T-SQL statement.</summary>
        public static string Translate(string sql)
        {
            var result = new StringBuilder();
            string limit = null;
            // Even pieces are code, odd pieces are string literals ('...' with '' inside).
            var pieces = Regex.Split(sql ?? string.Empty, @"('(?:[^']|'')*')");
            for (int i = 0; i < pieces.Length; i++)
            {
                var piece = pieces[i];
                if (i % 2 == 0)
                {
                    foreach (var (pattern, replacement) in Rules)
                    {
                        piece = pattern.Replace(piece, replacement);
                    }
                    piece = Top.Replace(piece, m => { limit = m.Groups[1].Value; return string.Empty; });
                }
                result.Append(piece);
            }

            var text = result.ToString().Trim();
            if (limit != null)
            {
                text = text.TrimEnd(';', ' ') + " LIMIT " + limit;
            }
            return text;
        }

        /// <summary>The PostgreSQL call of a stored procedure with the command's parameters.</summary>
        public static string Procedure(string name, IEnumerable<string> parameterNames, bool readsRows)
        {
            var call = Translate(name) + "(" + string.Join(", ", parameterNames.Select(p => "@" + p.TrimStart('@'))) + ")";
            return readsRows ? "SELECT * FROM " + call : "CALL " + call;
        }
    }
}
