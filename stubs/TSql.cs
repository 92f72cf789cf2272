// Stand-in for SQL Server: turns the T-SQL that whatslink sends into SQLite's dialect.
// Only what the project writes is translated: TOP, NEWID(), N'..', 'true'/'false', string '+',
// IF (select ..) = n .. ELSE .., and IDENTITY / (MAX) in the schema.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub
{
    /// <summary>One statement to run; with a Condition, Sql runs when it holds and Otherwise when not.</summary>
    public record Statement(string Sql, string Condition = null, string Otherwise = null);

    public static class TSql
    {
        const char StringMark = '\u0001', NameMark = '\u0003', End = '\u0002';
        static readonly RegexOptions Ci = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        static readonly Regex Top = new(@"\btop\s*(?:\(\s*([^()]+?)\s*\)|(\d+))", Ci);
        static readonly Regex NewId = new(@"\bnewid\s*\(\s*\)", Ci);
        static readonly Regex Identity = new(@"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+not\s+null)?\s+primary\s+key", Ci);
        static readonly Regex Max = new(@"\(\s*max\s*\)", Ci);
        static readonly Regex ConcatAfter = new("(" + StringMark + @"\d+" + End + @")\s*\+");
        static readonly Regex ConcatBefore = new(@"\+\s*(" + StringMark + @"\d+" + End + ")");
        static readonly Regex Compare = new(@"^\s*(=|<>|!=|>=|<=|>|<)\s*(-?\d+)");
        static readonly Regex Else = new(@"\belse\b", Ci);
        static readonly Regex Saved = new("[" + StringMark + NameMark + @"](\d+)" + End);
        static readonly Regex Parameter = new(@"@\w+");

        /// <summary>Splits a batch into SQLite statements.</summary>
        public static List<Statement> Translate(string batch)
        {
            var saved = new List<string>();
            string text = Protect(batch, saved);
            text = ConcatBefore.Replace(ConcatAfter.Replace(text, "$1 ||"), "|| $1");
            text = NewId.Replace(text, "random()");
            text = Identity.Replace(text, "INTEGER PRIMARY KEY AUTOINCREMENT");
            text = Max.Replace(text, "");
            var result = new List<Statement>();
            foreach (string part in SplitTopLevel(text))
            {
                if (part.Trim().Length == 0) continue;
                result.Add(Conditional(part, saved) ?? new Statement(Restore(LimitTop(part), saved)));
            }
            return result;
        }

        /// <summary>The parameter names that a statement uses, as written.</summary>
        public static IEnumerable<string> ParameterNames(string sql)
        {
            var saved = new List<string>();
            return Parameter.Matches(Protect(sql, saved)).Select(m => m.Value).Distinct();
        }

        // IF (select ..) = n <statement> ELSE <statement>
        static Statement Conditional(string part, List<string> saved)
        {
            string s = part.TrimStart();
            if (!Regex.IsMatch(s, @"^if\s*\(", Ci)) return null;
            int open = s.IndexOf('('), close = Closing(s, open);
            var cmp = Compare.Match(s.Substring(close + 1));
            if (close < 0 || !cmp.Success) return null;
            string condition = s.Substring(open, close - open + 1) + " " + cmp.Groups[1].Value + " " + cmp.Groups[2].Value;
            string rest = s.Substring(close + 1 + cmp.Length);
            var otherwise = Else.Match(rest);
            string then = otherwise.Success ? rest.Substring(0, otherwise.Index) : rest;
            string other = otherwise.Success ? rest.Substring(otherwise.Index + otherwise.Length) : null;
            return new Statement(Restore(LimitTop(then), saved), Restore(LimitTop(condition), saved),
                other == null ? null : Restore(LimitTop(other), saved));
        }

        static int Closing(string s, int open)
        {
            int depth = 0;
            for (int i = open; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')' && --depth == 0) return i;
            }
            return -1;
        }

        // SELECT TOP n .. becomes SELECT .. LIMIT n, at the end of the select's own parentheses.
        static string LimitTop(string s)
        {
            for (var m = Top.Match(s); m.Success; m = Top.Match(s))
            {
                string n = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                int from = m.Index + m.Length, k = from, depth = 0;
                for (; k < s.Length; k++)
                {
                    if (s[k] == '(') depth++;
                    else if (s[k] == ')') { if (depth == 0) break; depth--; }
                }
                s = s.Substring(0, m.Index) + s.Substring(from, k - from).TrimEnd() + " LIMIT " + n + s.Substring(k);
            }
            return s;
        }

        static IEnumerable<string> SplitTopLevel(string text)
        {
            int depth = 0, start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '(') depth++;
                else if (text[i] == ')') depth--;
                else if (text[i] == ';' && depth == 0)
                {
                    yield return text.Substring(start, i - start);
                    start = i + 1;
                }
            }
            yield return text.Substring(start);
        }

        // Puts string literals and [names] aside, so that the rewrites above touch only the SQL's own words.
        static string Protect(string sql, List<string> saved)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int j = i + 1;
                    while (j < sql.Length && !(sql[j] == '\'' && (j + 1 >= sql.Length || sql[j + 1] != '\''))) j += sql[j] == '\'' ? 2 : 1;
                    string literal = sql.Substring(i, Math.Min(j + 1, sql.Length) - i);
                    if (sb.Length > 0 && (sb[^1] == 'N' || sb[^1] == 'n') && (sb.Length == 1 || !char.IsLetterOrDigit(sb[^2]) && sb[^2] != '_'))
                        sb.Length--;
                    if (literal.Equals("'true'", StringComparison.OrdinalIgnoreCase)) sb.Append('1');
                    else if (literal.Equals("'false'", StringComparison.OrdinalIgnoreCase)) sb.Append('0');
                    else { saved.Add(literal); sb.Append(StringMark).Append(saved.Count - 1).Append(End); }
                    i = j;
                }
                else if (c == '[')
                {
                    int j = sql.IndexOf(']', i);
                    if (j < 0) j = sql.Length - 1;
                    saved.Add(sql.Substring(i, j - i + 1));
                    sb.Append(NameMark).Append(saved.Count - 1).Append(End);
                    i = j;
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static string Restore(string s, List<string> saved) =>
            Saved.Replace(s, m => saved[int.Parse(m.Groups[1].Value)]);
    }
}
