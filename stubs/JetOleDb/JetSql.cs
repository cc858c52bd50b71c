// Stand-in for the Jet 4.0 engine's SQL dialect (Microsoft Access SQL): turns the Access SQL the kiosk
// sends into SQLite SQL, binds the parameters the way Jet does (by position) and gives back values with
// the types Jet gives (Date/Time, Yes/No, Long Integer) from the column types of the local tables.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        // Date/Time values are kept as text in this one sortable form.
        internal const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Rewrites Access SQL for SQLite. placeholders receives one entry per parameter marker in
        /// order: the @name, or null for '?'. The n-th marker becomes ?n. A word in unknown, a name
        /// that is no column (Jet asks for it as a parameter), is a marker too (in an INSERT only
        /// after VALUES).
        /// </summary>
        internal static string Translate(string sql, List<string> placeholders, List<string> unknown)
        {
            bool inValues = !Regex.IsMatch(sql, @"^\s*INSERT\b", RegexOptions.IgnoreCase);
            StringBuilder sb = new StringBuilder(sql.Length + 16);
            // LIMIT n owed to a SELECT TOP n, per bracket depth; written where that depth closes.
            Dictionary<int, string> limits = new Dictionary<int, string>();
            int depth = 0;
            string lastWord = null;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"')
                {
                    int j = i + 1;
                    while (j < sql.Length && !(sql[j] == c && (j + 1 >= sql.Length || sql[j + 1] != c))) j += sql[j] == c ? 2 : 1;
                    sb.Append(sql, i, Math.Min(j + 1, sql.Length) - i);
                    i = j + 1;
                    lastWord = null;
                }
                else if (c == '[')
                {
                    int j = sql.IndexOf(']', i);
                    if (j < 0) j = sql.Length - 1;
                    sb.Append(sql, i, j + 1 - i);
                    i = j + 1;
                    lastWord = "]";
                }
                else if (c == '#')
                {
                    int j = sql.IndexOf('#', i + 1);
                    if (j < 0) throw new InvalidOperationException("Syntax error in date in query expression '" + sql.Substring(i) + "'.");
                    DateTime d = ParseDate(sql.Substring(i + 1, j - i - 1));
                    sb.Append('\'').Append(d.ToString(DateFormat, CultureInfo.InvariantCulture)).Append('\'');
                    i = j + 1;
                    lastWord = null;
                }
                else if (c == '?')
                {
                    placeholders.Add(null);
                    sb.Append('?').Append(placeholders.Count);
                    i++;
                }
                else if (c == '@' && i + 1 < sql.Length && sql[i + 1] == '@')
                {
                    int j = i + 2;
                    while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_')) j++;
                    if (string.Equals(sql.Substring(i + 2, j - i - 2), "IDENTITY", StringComparison.OrdinalIgnoreCase)) sb.Append("last_insert_rowid()");
                    else sb.Append(sql, i, j - i);
                    i = j;
                }
                else if (c == '@')
                {
                    int j = i + 1;
                    while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_')) j++;
                    placeholders.Add(sql.Substring(i, j - i));
                    sb.Append('?').Append(placeholders.Count);
                    i = j;
                }
                else if (c == '(')
                {
                    depth++;
                    sb.Append(c);
                    i++;
                    lastWord = null;
                }
                else if (c == ')' || c == ';')
                {
                    string limit;
                    if (limits.TryGetValue(depth, out limit)) { sb.Append(limit); limits.Remove(depth); }
                    if (c == ')') depth--;
                    sb.Append(c);
                    i++;
                    lastWord = null;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int j = i;
                    while (j < sql.Length && (char.IsLetterOrDigit(sql[j]) || sql[j] == '_')) j++;
                    string word = sql.Substring(i, j - i);
                    string upper = word.ToUpperInvariant();
                    bool afterSelect = lastWord == "SELECT" || lastWord == "DISTINCT" || lastWord == "DISTINCTROW" || lastWord == "ALL";
                    if (upper == "TOP" && afterSelect)
                    {
                        int k = j;
                        while (k < sql.Length && char.IsWhiteSpace(sql[k])) k++;
                        int n = k;
                        while (n < sql.Length && char.IsDigit(sql[n])) n++;
                        limits[depth] = " LIMIT " + sql.Substring(k, n - k);
                        i = n;
                        continue;
                    }
                    if (upper == "VALUES") inValues = true;
                    if (inValues && lastWord != "." && unknown.Exists(u => string.Equals(u, word, StringComparison.OrdinalIgnoreCase)))
                    {
                        placeholders.Add(word);
                        sb.Append('?').Append(placeholders.Count);
                        lastWord = null;
                        i = j;
                        continue;
                    }
                    if (upper == "DISTINCTROW") sb.Append("DISTINCT");
                    // ISNULL is an operator word in SQLite; Access's one-argument ISNULL() is a function.
                    else if (upper == "ISNULL" && sql.Substring(j).TrimStart().StartsWith("(")) sb.Append("jet_isnull");
                    else if (upper == "YES" && lastWord == null) sb.Append('1');
                    else if (upper == "NO" && lastWord == null) sb.Append('0');
                    else sb.Append(word);
                    if (upper == "DELETE")
                    {
                        // DELETE * FROM t
                        int k = j;
                        while (k < sql.Length && char.IsWhiteSpace(sql[k])) k++;
                        if (k < sql.Length && sql[k] == '*') j = k + 1;
                    }
                    lastWord = upper;
                    i = j;
                }
                else if (c == '+' && (LastNonSpace(sb) == '\'' || NextNonSpace(sql, i + 1) == '\''))
                {
                    // Access joins text with +; next to a text literal it is SQLite's ||.
                    sb.Append("||");
                    i++;
                    lastWord = null;
                }
                else
                {
                    if (c == '.') lastWord = ".";
                    else if (!char.IsWhiteSpace(c)) lastWord = null;
                    sb.Append(c);
                    i++;
                }
            }
            foreach (string limit in limits.Values) sb.Append(limit);
            return NameColumnsAsWritten(sb.ToString());
        }

        /// <summary>
        /// Jet names a result column that is a plain column reference as the query writes it (for
        /// x.MemberName, "MemberName" in the query's letter case); SQLite would take the case of the
        /// table or subquery it comes from. The first SELECT of the statement names the result, so its
        /// plain column references get that name as an alias.
        /// </summary>
        private static string NameColumnsAsWritten(string sql)
        {
            Match select = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+|ALL\s+)?", RegexOptions.IgnoreCase);
            if (!select.Success) return sql;
            int start = select.Length, depth = 0, end = sql.Length;
            for (int i = start; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'' || c == '"') { int j = sql.IndexOf(c, i + 1); i = j < 0 ? sql.Length : j; }
                else if (c == '[') { int j = sql.IndexOf(']', i + 1); i = j < 0 ? sql.Length : j; }
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (depth == 0 && (i == 0 || !char.IsLetterOrDigit(sql[i - 1])) && string.Compare(sql, i, "FROM", 0, 4, StringComparison.OrdinalIgnoreCase) == 0
                    && (i + 4 == sql.Length || !char.IsLetterOrDigit(sql[i + 4]) && sql[i + 4] != '_')) { end = i; break; }
            }
            List<string> items = SplitTopLevel(sql.Substring(start, end - start));
            StringBuilder list = new StringBuilder();
            for (int k = 0; k < items.Count; k++)
            {
                Match column = Regex.Match(items[k], @"^(\s*)((?:\[?\w+\]?\.)?\[?(\w+)\]?)(\s*)$");
                if (k > 0) list.Append(',');
                if (column.Success) list.Append(column.Groups[1].Value).Append(column.Groups[2].Value).Append(" AS [").Append(column.Groups[3].Value).Append(']').Append(column.Groups[4].Value);
                else list.Append(items[k]);
            }
            return sql.Substring(0, start) + list + sql.Substring(end);
        }

        /// <summary>
        /// The columns that parameter markers are written into, as Jet converts a value to the type
        /// of the column it is stored in: marker number to column, for INSERT INTO t (c, ...)
        /// VALUES (?n, ...) and for UPDATE t SET c = (an expression holding ?n).
        /// </summary>
        internal static Dictionary<int, string> Targets(string sql, out string table)
        {
            Dictionary<int, string> targets = new Dictionary<int, string>();
            table = null;
            Match insert = Regex.Match(sql, @"^\s*INSERT\s+INTO\s+\[?(\w+)\]?\s*\(([^)]*)\)\s*VALUES\s*\((.*)\)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (insert.Success)
            {
                table = insert.Groups[1].Value;
                string[] columns = insert.Groups[2].Value.Split(',');
                List<string> values = SplitTopLevel(insert.Groups[3].Value);
                for (int i = 0; i < columns.Length && i < values.Count; i++)
                {
                    Match marker = Regex.Match(values[i], @"^\s*\?(\d+)\s*$");
                    if (marker.Success) targets[int.Parse(marker.Groups[1].Value)] = columns[i].Trim().Trim('[', ']');
                }
                return targets;
            }
            Match update = Regex.Match(sql, @"^\s*UPDATE\s+\[?(\w+)\]?\s+SET\s+(.*?)(?:\bWHERE\b.*)?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (update.Success)
            {
                table = update.Groups[1].Value;
                foreach (string assignment in SplitTopLevel(update.Groups[2].Value))
                {
                    int eq = assignment.IndexOf('=');
                    if (eq < 0) continue;
                    string column = assignment.Substring(0, eq).Trim().Trim('[', ']');
                    foreach (Match marker in Regex.Matches(assignment.Substring(eq + 1), @"\?(\d+)")) targets[int.Parse(marker.Groups[1].Value)] = column;
                }
            }
            return targets;
        }

        private static List<string> SplitTopLevel(string list)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i < list.Length; i++)
            {
                char c = list[i];
                if (c == '\'') quoted = !quoted;
                else if (quoted) continue;
                else if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ',' && depth == 0) { parts.Add(list.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(list.Substring(start));
            return parts;
        }

        private static char LastNonSpace(StringBuilder sb)
        {
            for (int k = sb.Length - 1; k >= 0; k--) if (!char.IsWhiteSpace(sb[k])) return sb[k];
            return '\0';
        }

        private static char NextNonSpace(string sql, int from)
        {
            for (int k = from; k < sql.Length; k++) if (!char.IsWhiteSpace(sql[k])) return sql[k];
            return '\0';
        }

        internal static bool TryParseDate(string text, out DateTime d)
        {
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out d);
        }

        internal static DateTime ParseDate(string text)
        {
            DateTime d;
            if (TryParseDate(text, out d)) return d;
            throw new FormatException("Syntax error in date '" + text + "'.");
        }

        /// <summary>A parameter value as SQLite keeps it.</summary>
        internal static object ToStored(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is DateTime) return ((DateTime)value).ToString(DateFormat, CultureInfo.InvariantCulture);
            if (value is bool) return (bool)value ? 1 : 0;
            if (value is decimal) return Convert.ToDouble(value);
            if (value is Enum) return Convert.ToInt64(value);
            if (value is char) return value.ToString();
            if (value is Guid) return value.ToString();
            return value;
        }

        /// <summary>The .NET type Jet gives for a column declared with this type. A computed column has
        /// no declared type and SQLite names the storage class of its value instead (TEXT, REAL, BLOB
        /// for a Null, INTEGER): null, the type then follows the value (FromStored); the local tables
        /// declare text as VARCHAR and binaries as LONGBINARY, so the names stay apart.</summary>
        internal static Type TypeOfDeclared(string declared)
        {
            if (string.IsNullOrEmpty(declared)) return null;
            string t = declared.ToUpperInvariant();
            if (t == "TEXT" || t == "REAL" || t == "BLOB") return null;
            if (t.Contains("DATE") || t.Contains("TIME")) return typeof(DateTime);
            if (t.Contains("BIT") || t.Contains("YESNO") || t.Contains("BOOL") || t.Contains("LOGICAL")) return typeof(bool);
            if (t.Contains("BINARY") || t.Contains("BLOB") || t.Contains("IMAGE") || t.Contains("OLEOBJECT")) return typeof(byte[]);
            if (t.Contains("INT") || t.Contains("LONG") || t.Contains("COUNTER") || t.Contains("AUTOINCREMENT")) return typeof(int);
            if (t.Contains("DOUBLE") || t.Contains("FLOAT") || t.Contains("REAL")) return typeof(double);
            if (t.Contains("CURRENCY") || t.Contains("MONEY") || t.Contains("DECIMAL") || t.Contains("NUMERIC")) return typeof(decimal);
            return typeof(string);
        }

        /// <summary>A stored value converted to the type of its column, or for a computed column
        /// (no declared type) to the type Jet would give: 32-bit integers, and dates for text in the
        /// stored date form.</summary>
        internal static object FromStored(object value, Type type)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (type == null)
            {
                if (value is long) { long l = (long)value; return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l; }
                string s = value as string;
                DateTime d;
                if (s != null && s.Length == DateFormat.Length && DateTime.TryParseExact(s, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
                return value;
            }
            if (type == typeof(DateTime))
            {
                if (value is string) { DateTime d; return DateTime.TryParseExact((string)value, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : ParseDate((string)value); }
                if (value is double || value is long) return DateTime.FromOADate(Convert.ToDouble(value));
                return value;
            }
            if (type == typeof(bool))
            {
                if (value is string) { string s = ((string)value).Trim(); long n; return long.TryParse(s, out n) ? n != 0 : bool.Parse(s); }
                return Convert.ToDouble(value) != 0;
            }
            if (type == typeof(int))
            {
                if (value is long) { long l = (long)value; return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l; }
                if (value is string) { long l; if (!long.TryParse((string)value, out l)) return value; return l >= int.MinValue && l <= int.MaxValue ? (object)(int)l : l; }
                return value;
            }
            if (type == typeof(string)) return value is byte[] ? value : Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(byte[])) return value is string ? Encoding.UTF8.GetBytes((string)value) : value;
            try { return Convert.ChangeType(value, type, CultureInfo.InvariantCulture); }
            catch (FormatException) { return value; }
        }

        /// <summary>The Access functions the kiosk's SQL calls that SQLite does not have.</summary>
        internal static void AddFunctions(SqliteConnection connection)
        {
            connection.CreateFunction("jet_isnull", (object x) => x == null || x is DBNull);
            connection.CreateFunction("format", (object x, string format) => Format(x, format));
            connection.CreateFunction("clng", (object x) => x == null || x is DBNull ? (object)DBNull.Value : (long)Math.Round(Convert.ToDouble(x, CultureInfo.InvariantCulture), MidpointRounding.ToEven));
            connection.CreateFunction("cstr", (object x) => x == null || x is DBNull ? (object)DBNull.Value : Convert.ToString(x, CultureInfo.InvariantCulture));
        }

        /// <summary>Access Format() for dates: d, dd, ddd, m, mm, mmm, mmmm (minutes after h),
        /// yy, yyyy, h, hh, n, nn, s, ss, AMPM, AM/PM; letters are case-insensitive.</summary>
        internal static object Format(object value, string format)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (format == null) return Convert.ToString(value, CultureInfo.InvariantCulture);
            DateTime d;
            string s = value as string;
            if (s != null)
            {
                if (!DateTime.TryParseExact(s, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) && !DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return s;
            }
            else if (value is long || value is double)
            {
                return Convert.ToDouble(value).ToString(format, CultureInfo.InvariantCulture);
            }
            else return Convert.ToString(value, CultureInfo.InvariantCulture);

            bool twelveHour = format.IndexOf("AMPM", StringComparison.OrdinalIgnoreCase) >= 0 || format.IndexOf("AM/PM", StringComparison.OrdinalIgnoreCase) >= 0;
            StringBuilder sb = new StringBuilder();
            bool afterHour = false;
            int i = 0;
            while (i < format.Length)
            {
                char c = char.ToLowerInvariant(format[i]);
                int n = 1;
                while (i + n < format.Length && char.ToLowerInvariant(format[i + n]) == c) n++;
                if (string.Compare(format, i, "AMPM", 0, 4, StringComparison.OrdinalIgnoreCase) == 0) { sb.Append(d.Hour < 12 ? "AM" : "PM"); i += 4; continue; }
                if (string.Compare(format, i, "AM/PM", 0, 5, StringComparison.OrdinalIgnoreCase) == 0) { sb.Append(d.Hour < 12 ? "AM" : "PM"); i += 5; continue; }
                switch (c)
                {
                    case 'd':
                        sb.Append(n == 1 ? d.Day.ToString() : n == 2 ? d.ToString("dd") : n == 3 ? d.ToString("ddd", CultureInfo.InvariantCulture) : d.ToString("dddd", CultureInfo.InvariantCulture));
                        break;
                    case 'm':
                        if (afterHour && n <= 2) sb.Append(n == 1 ? d.Minute.ToString() : d.ToString("mm"));
                        else sb.Append(n == 1 ? d.Month.ToString() : n == 2 ? d.ToString("MM") : n == 3 ? d.ToString("MMM", CultureInfo.InvariantCulture) : d.ToString("MMMM", CultureInfo.InvariantCulture));
                        break;
                    case 'y':
                        sb.Append(n <= 2 ? d.ToString("yy") : d.ToString("yyyy"));
                        break;
                    case 'h':
                        int hour = twelveHour ? (d.Hour % 12 == 0 ? 12 : d.Hour % 12) : d.Hour;
                        sb.Append(n == 1 ? hour.ToString() : hour.ToString("00"));
                        break;
                    case 'n':
                        sb.Append(n == 1 ? d.Minute.ToString() : d.ToString("mm"));
                        break;
                    case 's':
                        sb.Append(n == 1 ? d.Second.ToString() : d.ToString("ss"));
                        break;
                    default:
                        sb.Append(format, i, n);
                        break;
                }
                if (c == 'h') afterHour = true;
                else if (c != ':' && c != ' ' && char.IsLetter(c)) afterHour = false;
                i += n;
            }
            return sb.ToString();
        }
    }
}
