// Stand-in for SQL Server's System.Data.SqlClient: turns the T-SQL that the product sends into PostgreSQL.
//
// Names: brackets are dropped ([ActvtTbl] -> ActvtTbl, [x]as -> x as, AND[x] -> AND x) and the schema prefix dbo. with them; no name is ever quoted,
// so PostgreSQL folds every table, column, sequence and procedure name to lower case. Infrastructure/Database/schema.sql
// writes its names unquoted as well (in the product's spelling, which PostgreSQL folds the same way), and readers find
// columns by name without regard to case.
//
// Only what the product sends is translated; everything else goes through as written:
//   SET TRANSACTION ISOLATION LEVEL READ UNCOMMITTED;  -> dropped (PostgreSQL reads committed rows at least)
//   a table hint WITH (NOLOCK)                       -> dropped, likewise
//   SELECT TOP n / TOP (n) ...                       -> SELECT ... LIMIT n, at the end of that SELECT's own parentheses; without
//                                                       an ORDER BY of its own, ORDER BY the FROM table's primary key before it
//                                                       (the order SQL Server gives: the clustered primary key's)
//   SELECT TOP n PERCENT ...                         -> SELECT ... LIMIT (n % of the rows, rounded up); 100 PERCENT: no limit
//   SCOPE_IDENTITY()                                 -> lastval()
//   NEXT VALUE FOR dbo.seq                           -> nextval('seq')
//   ISNULL( / STDEV( / AVG(                          -> COALESCE( / STDDEV_SAMP( / tsql_avg( (an integer average of integers)
//   DATEPART(hh, x), DATENAME, DATEADD, DATEDIFF     -> datepart('hh', x), ... (functions in schema.sql)
//   CONVERT(varchar, x, style) / CONVERT(float, x)   -> tsql_varchar(x, style) (in schema.sql) / float8(x)
//   a stored procedure (CommandType.StoredProcedure) -> CALL name(@p, ...)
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
            (new Regex(@"\bWITH\s*\(\s*NOLOCK\s*\)", RegexOptions.IgnoreCase), ""),
            (new Regex(@"(?<=\w)\[([^\]]*)\]"), " $1"),
            (new Regex(@"\[([^\]]*)\](?=\w)"), "$1 "),
            (new Regex(@"\[([^\]]*)\]"), "$1"),
            (new Regex(@"\bdbo\.", RegexOptions.IgnoreCase), ""),
            (new Regex(@"\bNEXT\s+VALUE\s+FOR\s+([\w.]+)", RegexOptions.IgnoreCase), "nextval('$1')"),
            (new Regex(@"\bSCOPE_IDENTITY\s*\(\s*\)", RegexOptions.IgnoreCase), "lastval()"),
            (new Regex(@"\bISNULL\s*\(", RegexOptions.IgnoreCase), "COALESCE("),
            (new Regex(@"\bSTDEV\s*\(", RegexOptions.IgnoreCase), "STDDEV_SAMP("),
            (new Regex(@"\bAVG\s*\(", RegexOptions.IgnoreCase), "tsql_avg("),
            (new Regex(@"\b(DATEPART|DATENAME|DATEADD|DATEDIFF)\s*\(\s*(\w+)\s*,", RegexOptions.IgnoreCase), "$1('$2',"),
            (new Regex(@"\bCONVERT\s*\(\s*n?varchar\s*(\(\s*\d+\s*\))?\s*,", RegexOptions.IgnoreCase), "tsql_varchar("),
            (new Regex(@"\bCONVERT\s*\(\s*float\s*,", RegexOptions.IgnoreCase), "float8("),
        };

        private static readonly Regex Top = new Regex(@"\GTOP\s*\(?\s*(\d+)(?:\s*\))?(\s+PERCENT\b)?", RegexOptions.IgnoreCase);
        private static readonly Regex Select = new Regex(@"\bSELECT\b", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);
        private static readonly Regex OrderBy = new Regex(@"\bORDER\s+BY\b", RegexOptions.IgnoreCase);
        private static readonly Regex From = new Regex(@"\bFROM\s+(\w+)", RegexOptions.IgnoreCase);
        private static readonly Regex Nested = new Regex(@"\([^()]*\)");

        /// <summary>The PostgreSQL form of a T-SQL statement; <paramref name="primaryKey"/> gives a table's primary-key columns.</summary>
        public static string Translate(string sql, Func<string, string> primaryKey = null)
        {
            var result = new StringBuilder();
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
                }
                result.Append(piece);
            }

            return TranslateTop(result.ToString().Trim(), primaryKey);
        }

        /// <summary>
        /// Each TOP becomes a LIMIT at the end of its own SELECT: before the parenthesis that closes the SELECT's
        /// level, or at the end of the statement.
        /// </summary>
        private static string TranslateTop(string text, Func<string, string> primaryKey)
        {
            var result = new StringBuilder();
            // the TOP of each parenthesis level: where its SELECT starts in the result, the row count and PERCENT
            var levels = new Stack<(int Select, string Count, bool Percent)?>();
            levels.Push(null);
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (c == '\'')
                {
                    var end = i + 1;
                    while (end < text.Length && !(text[end] == '\'' && (end + 1 == text.Length || text[end + 1] != '\'')))
                        end += text[end] == '\'' ? 2 : 1;
                    end = Math.Min(end, text.Length - 1);
                    result.Append(text, i, end - i + 1);
                    i = end;
                    continue;
                }
                if (c == '(')
                {
                    levels.Push(null);
                }
                else if (c == ')' && levels.Count > 1)
                {
                    AppendLimit(result, levels.Pop(), primaryKey);
                }
                else if ((c == 'T' || c == 't') && (i == 0 || !char.IsLetterOrDigit(text[i - 1]) && text[i - 1] != '_'))
                {
                    var top = Top.Match(text, i);
                    if (top.Success)
                    {
                        levels.Pop();
                        levels.Push((Select.Match(result.ToString()).Index, top.Groups[1].Value, top.Groups[2].Success));
                        i += top.Length - 1;
                        continue;
                    }
                }
                result.Append(c);
            }

            var statement = result.ToString().TrimEnd(';', ' ');
            result.Clear().Append(statement);
            AppendLimit(result, levels.Pop(), primaryKey);
            return result.ToString();
        }

        private static void AppendLimit(StringBuilder result, (int Select, string Count, bool Percent)? top, Func<string, string> primaryKey)
        {
            if (top == null)
                return;
            var (select, count, percent) = top.Value;
            if (!percent)
            {
                var own = result.ToString(select, result.Length - select);
                while (Nested.IsMatch(own))
                    own = Nested.Replace(own, string.Empty);
                var key = OrderBy.IsMatch(own) ? null : primaryKey?.Invoke(From.Match(own).Groups[1].Value);
                result.Append((key != null ? " ORDER BY " + key : string.Empty) + " LIMIT " + count);
            }
            else if (int.Parse(count) < 100)
            {
                var rows = result.ToString(select, result.Length - select);
                result.Append(" LIMIT (SELECT ceil(count(*) * " + count + " / 100.0) FROM (" + rows + ") AS tsql_top)");
            }
        }

        /// <summary>The PostgreSQL call of a stored procedure with the command's parameters.</summary>
        public static string Procedure(string name, IEnumerable<string> parameterNames)
        {
            return "CALL " + Translate(name) + "(" + string.Join(", ", parameterNames.Select(p => "@" + p.TrimStart('@'))) + ")";
        }
    }
}
