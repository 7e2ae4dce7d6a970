using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DBTranslator
{
    /// <summary>
    /// Rewrites the SQL Server statements of the suite into what PostgreSQL takes. Only what PostgreSQL cannot
    /// take is rewritten; functions and operators that db/schema.sql defines (GETDATE, ISNULL, LEN, CHARINDEX,
    /// DATEADD, DATEDIFF, + on text, ...) are left to the database.
    /// </summary>
    public static class Translator
    {
        private enum Kind { Space, Word, Number, Text, QuotedName, Symbol }

        private sealed class Token
        {
            public Kind Kind;
            public string Value;
            public Token(Kind k, string v) { Kind = k; Value = v; }
            public bool Is(string s) { return (Kind == Kind.Word || Kind == Kind.Symbol) && string.Equals(Value, s, StringComparison.OrdinalIgnoreCase); }
            public override string ToString() { return Value; }
        }

        private static readonly HashSet<string> oStatementWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "INSERT", "UPDATE", "DELETE", "WITH", "CREATE", "DROP", "ALTER", "TRUNCATE", "BEGIN", "COMMIT",
            "ROLLBACK", "SET", "DECLARE", "IF", "MERGE", "VALUES", "GRANT", "REVOKE", "(", "EXEC", "EXECUTE", "DO"
        };

        private static readonly Dictionary<string, string> oTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "NVARCHAR", "VARCHAR" }, { "NCHAR", "CHAR" }, { "NTEXT", "TEXT" }, { "DATETIME", "TIMESTAMP" },
            { "SMALLDATETIME", "TIMESTAMP" }, { "DATETIME2", "TIMESTAMP" }, { "BIT", "INT" }, { "TINYINT", "SMALLINT" },
            { "UNIQUEIDENTIFIER", "UUID" }, { "FLOAT", "DOUBLE PRECISION" }, { "MONEY", "NUMERIC(19,4)" }
        };

        /// <summary>Words PostgreSQL reserves that the suite's SQL uses as column names in brackets.</summary>
        private static readonly HashSet<string> oReserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "LEFT", "RIGHT", "USER", "ORDER", "GROUP", "DEFAULT", "CHECK", "COLUMN", "TABLE", "END", "DESC", "ASC", "FROM", "TO", "LIMIT",
            "OFFSET", "WINDOW", "FULL", "INNER", "OUTER", "CROSS", "JOIN", "IS", "LIKE", "ALL", "ANY", "SOME", "ONLY", "PRIMARY", "UNIQUE",
            "WHERE", "WHEN", "THEN", "ELSE", "CASE", "AND", "OR", "NOT", "NULL", "IN", "ON", "AS", "FOR", "WITH", "UNION", "CAST", "DISTINCT",
            "SELECT", "HAVING", "INTO", "FETCH", "CREATE", "GRANT", "BOTH", "ARRAY", "CURRENT_USER", "SESSION_USER"
        };

        // CONVERT(varchar, date, style) styles and their to_char patterns.
        private static readonly Dictionary<int, string> oDateStyles = new Dictionary<int, string>
        {
            { 100, "Mon DD YYYY HH12:MIAM" }, { 101, "MM/DD/YYYY" }, { 102, "YYYY.MM.DD" }, { 103, "DD/MM/YYYY" },
            { 104, "DD.MM.YYYY" }, { 105, "DD-MM-YYYY" }, { 106, "DD Mon YYYY" }, { 107, "Mon DD, YYYY" },
            { 108, "HH24:MI:SS" }, { 110, "MM-DD-YYYY" }, { 111, "YYYY/MM/DD" }, { 112, "YYYYMMDD" },
            { 113, "DD Mon YYYY HH24:MI:SS:MS" }, { 114, "HH24:MI:SS:MS" }, { 120, "YYYY-MM-DD HH24:MI:SS" },
            { 121, "YYYY-MM-DD HH24:MI:SS.MS" }, { 126, "YYYY-MM-DD\"T\"HH24:MI:SS.MS" }, { 23, "YYYY-MM-DD" }, { 3, "DD/MM/YY" },
            { 1, "MM/DD/YY" }, { 5, "DD-MM-YY" }, { 6, "DD Mon YY" }
        };

        public static string Translate(string sSql)
        {
            if (string.IsNullOrEmpty(sSql)) return sSql;
            List<Token> oTokens = Tokenise(sSql);
            oTokens = RewriteNamesAndLiterals(oTokens);
            oTokens = RewriteTimeLiterals(oTokens);
            oTokens = SeparateNumbers(oTokens);
            oTokens = RewriteForXmlPath(oTokens);
            oTokens = RewriteNotEmptyText(oTokens);
            oTokens = RewriteDeclare(oTokens);
            oTokens = SeparateStatements(oTokens);
            oTokens = SeparateDml(oTokens);
            oTokens = RewriteJoinedDml(oTokens);
            oTokens = RewriteApply(oTokens);
            oTokens = RewriteUnpivot(oTokens);
            oTokens = RewriteUnionOrderBy(oTokens);
            oTokens = RewriteExec(oTokens);
            oTokens = RewriteUpdateFrom(oTokens);
            oTokens = RewriteDateUnits(oTokens);
            oTokens = RewriteConvert(oTokens);
            oTokens = RewriteUnionOrder(oTokens);
            oTokens = RewriteTop(oTokens);
            oTokens = RewriteSelectAliases(oTokens);
            oTokens = RewriteSelectIf(oTokens);
            oTokens = RewriteIf(oTokens);
            oTokens = RewriteWith(oTokens);
            oTokens = RewriteInsertColumns(oTokens);
            oTokens = TrimComparedLiterals(oTokens);
            StringBuilder oSb = new StringBuilder();
            foreach (Token t in oTokens) oSb.Append(t.Value);
            return oSb.ToString();
        }

        private static List<Token> Tokenise(string s)
        {
            List<Token> oList = new List<Token>();
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                int j = i + 1;
                if (char.IsWhiteSpace(c))
                {
                    while (j < s.Length && char.IsWhiteSpace(s[j])) j++;
                    oList.Add(new Token(Kind.Space, s.Substring(i, j - i)));
                }
                else if (c == '-' && j < s.Length && s[j] == '-')
                {
                    while (j < s.Length && s[j] != '\n') j++;
                    oList.Add(new Token(Kind.Space, " "));
                }
                else if (c == '/' && j < s.Length && s[j] == '*')
                {
                    int e = s.IndexOf("*/", j + 1, StringComparison.Ordinal);
                    j = e < 0 ? s.Length : e + 2;
                    oList.Add(new Token(Kind.Space, " "));
                }
                else if (c == '\'' || ((c == 'N' || c == 'n') && j < s.Length && s[j] == '\''))
                {
                    int k = c == '\'' ? i : i + 1;
                    j = k + 1;
                    while (j < s.Length)
                    {
                        if (s[j] == '\'') { if (j + 1 < s.Length && s[j + 1] == '\'') { j += 2; continue; } j++; break; }
                        j++;
                    }
                    oList.Add(new Token(Kind.Text, s.Substring(k, j - k)));
                }
                else if (c == '[')
                {
                    int e = s.IndexOf(']', j);
                    j = e < 0 ? s.Length : e + 1;
                    oList.Add(new Token(Kind.QuotedName, s.Substring(i, j - i)));
                }
                else if (c == '"')
                {
                    int e = s.IndexOf('"', j);
                    j = e < 0 ? s.Length : e + 1;
                    oList.Add(new Token(Kind.QuotedName, s.Substring(i, j - i)));
                }
                else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
                {
                    while (j < s.Length && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '@' || s[j] == '#' || s[j] == '$')) j++;
                    oList.Add(new Token(Kind.Word, s.Substring(i, j - i)));
                }
                else if (char.IsDigit(c))
                {
                    while (j < s.Length && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                    oList.Add(new Token(Kind.Number, s.Substring(i, j - i)));
                }
                else
                {
                    oList.Add(new Token(Kind.Symbol, c.ToString()));
                }
                i = j;
            }
            return oList;
        }

        private static bool IsPlainName(string s)
        {
            if (s.Length == 0 || !(char.IsLetter(s[0]) || s[0] == '_')) return false;
            foreach (char c in s) if (!(char.IsLetterOrDigit(c) || c == '_')) return false;
            return true;
        }

        /// <summary>[name] and "NAME" lose their quotes where plain; dbo. and a leading dot go; type names map; INFORMATION_SCHEMA.COLUMNS;
        /// a text alias after AS is a quoted name.</summary>
        private static List<Token> RewriteNamesAndLiterals(List<Token> oIn)
        {
            List<Token> oOut = new List<Token>();
            for (int i = 0; i < oIn.Count; i++)
            {
                Token t = oIn[i];
                if (t.Kind == Kind.QuotedName)
                {
                    string sName = t.Value.Substring(1, Math.Max(0, t.Value.Length - 2));
                    if (t.Value == "[dbo]" && i + 1 < oIn.Count && oIn[i + 1].Is(".")) { i++; continue; }
                    // [LEFT], [ORDER], ...: a column named by a word PostgreSQL reserves keeps its quotes (lower case, as created).
                    if (t.Value[0] == '[' && oReserved.Contains(sName)) { oOut.Add(new Token(Kind.QuotedName, "\"" + sName.ToLowerInvariant() + "\"")); continue; }
                    if (IsPlainName(sName) && (t.Value[0] == '[' || sName == sName.ToUpperInvariant()))
                        oOut.Add(new Token(Kind.Word, sName));
                    else
                        oOut.Add(new Token(Kind.QuotedName, "\"" + sName.Replace("\"", "\"\"") + "\""));
                    continue;
                }
                if (t.Is("dbo") && i + 1 < oIn.Count && oIn[i + 1].Is(".")) { i++; continue; }
                // AS 'Project Number': a column alias written as a text is a quoted name.
                if (t.Kind == Kind.Text && Prev(oOut, oOut.Count) >= 0 && oOut[Prev(oOut, oOut.Count)].Is("AS"))
                { oOut.Add(new Token(Kind.QuotedName, "\"" + t.Value.Substring(1, t.Value.Length - 2).Replace("''", "'").Replace("\"", "\"\"") + "\"")); continue; }
                // ", .T.C" (a name written with an empty first part, which SQL Server reads as "T.C") loses its leading dot.
                if (t.Is(".") && i + 1 < oIn.Count && oIn[i + 1].Kind == Kind.Word && Prev(oOut, oOut.Count) >= 0 && oOut[Prev(oOut, oOut.Count)].Is(",")) continue;
                // INFORMATION_SCHEMA.COLUMNS: the view db/schema.sql gives of it as SQL Server names its tables, columns and types.
                if (t.Is("INFORMATION_SCHEMA") && i + 2 < oIn.Count && oIn[i + 1].Is(".") && oIn[i + 2].Is("COLUMNS"))
                { oOut.Add(new Token(Kind.Word, "SQLSERVER_COLUMNS")); i += 2; continue; }
                if (t.Kind == Kind.Word && oTypes.ContainsKey(t.Value) && IsTypeContext(oOut))
                {
                    // VARCHAR(MAX) -> TEXT
                    int k = Next(oIn, i);
                    if (k + 2 < oIn.Count && oIn[k].Is("(") && oIn[k + 1].Is("MAX") && oIn[k + 2].Is(")"))
                    { oOut.Add(new Token(Kind.Word, "TEXT")); i = k + 2; continue; }
                    oOut.Add(new Token(Kind.Word, oTypes[t.Value]));
                    continue;
                }
                if ((t.Is("VARCHAR") || t.Is("CHAR")) && IsTypeContext(oOut))
                {
                    int k = Next(oIn, i);
                    if (k + 2 < oIn.Count && oIn[k].Is("(") && oIn[k + 1].Is("MAX") && oIn[k + 2].Is(")"))
                    { oOut.Add(new Token(Kind.Word, "TEXT")); i = k + 2; continue; }
                }
                oOut.Add(t);
            }
            return oOut;
        }

        /// <summary>A type name follows AS (in CAST) or the first argument of CONVERT.</summary>
        private static bool IsTypeContext(List<Token> oOut)
        {
            int k = Prev(oOut, oOut.Count);
            if (k < 0) return false;
            if (oOut[k].Is("AS")) return true;
            if (oOut[k].Is("("))
            {
                int f = Prev(oOut, k);
                return f >= 0 && oOut[f].Is("CONVERT");
            }
            return false;
        }

        /// <summary>
        /// A statement's WITH becomes WITH RECURSIVE: SQL Server lets a common table expression refer to itself without the
        /// word, PostgreSQL only with it (and takes it for the others too).
        /// </summary>
        private static List<Token> RewriteWith(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                int p = Prev(l, i);
                if (l[i].Is("WITH") && (p < 0 || l[p].Is(";")) && !(Next(l, i) < l.Count && l[Next(l, i)].Is("RECURSIVE")))
                    l[i] = new Token(Kind.Word, l[i].Value + " RECURSIVE");
            }
            return l;
        }

        /// <summary>
        /// A query whose rows come from a UNION (not UNION ALL) without an ORDER BY gets ORDER BY 1: SQL Server hands such
        /// rows back sorted, as its duplicate removal leaves them, and callers take the first row (a blank choice with id -1,
        /// the root of a tree) for granted; PostgreSQL's hashing gives them in any order.
        /// </summary>
        private static List<Token> RewriteUnionOrder(List<Token> l)
        {
            List<Token> oOut = new List<Token>();
            int iStart = 0;
            while (iStart < l.Count)
            {
                int iEnd = iStart, iDepth = 0;
                bool bUnion = false, bOrder = false;
                for (; iEnd < l.Count; iEnd++)
                {
                    Token t = l[iEnd];
                    if (t.Is("(")) iDepth++;
                    else if (t.Is(")")) iDepth--;
                    else if (iDepth == 0 && t.Is(";")) break;
                    else if (iDepth == 0 && t.Is("UNION"))
                    {
                        int n = Next(l, iEnd);
                        if (!(n < l.Count && l[n].Is("ALL"))) bUnion = true;
                        bOrder = false;
                    }
                    else if (iDepth == 0 && t.Is("ORDER")) bOrder = true;
                }
                int iFirst = Next(l, iStart - 1);
                bool bQuery = iFirst < iEnd && (l[iFirst].Is("SELECT") || l[iFirst].Is("WITH"));
                int iLast = Prev(l, iEnd);
                for (int k = iStart; k < iEnd; k++)
                {
                    oOut.Add(l[k]);
                    if (k == iLast && bQuery && bUnion && !bOrder) oOut.Add(new Token(Kind.Space, " ORDER BY 1"));
                }
                if (iEnd < l.Count) oOut.Add(l[iEnd]);
                iStart = iEnd + 1;
            }
            return oOut;
        }

        private static readonly System.Text.RegularExpressions.Regex oColonMilliseconds =
            new System.Text.RegularExpressions.Regex(@"^'(\d{4}[/-]\d{1,2}[/-]\d{1,2} \d{1,2}:\d{2}:\d{2}):(\d{1,3})'$");

        /// <summary>A date-time text in SQL Server's 'yyyy/MM/dd HH:mm:ss:fff' (milliseconds after a colon) gets a dot there.</summary>
        private static List<Token> RewriteTimeLiterals(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
                if (l[i].Kind == Kind.Text && oColonMilliseconds.IsMatch(l[i].Value))
                    l[i] = new Token(Kind.Text, oColonMilliseconds.Replace(l[i].Value, "'$1.$2'"));
            return l;
        }

        private static int Next(List<Token> l, int i)
        {
            int k = i + 1;
            while (k < l.Count && l[k].Kind == Kind.Space) k++;
            return k;
        }

        private static int Prev(List<Token> l, int i)
        {
            int k = i - 1;
            while (k >= 0 && l[k].Kind == Kind.Space) k--;
            return k;
        }

        /// <summary>Index of the ")" closing the "(" at iOpen.</summary>
        private static int Close(List<Token> l, int iOpen)
        {
            int iDepth = 0;
            for (int k = iOpen; k < l.Count; k++)
            {
                if (l[k].Is("(")) iDepth++;
                else if (l[k].Is(")") && --iDepth == 0) return k;
            }
            return l.Count - 1;
        }

        /// <summary>Splits the tokens between iFrom and iTo (exclusive) at top-level commas.</summary>
        private static List<List<Token>> SplitArgs(List<Token> l, int iFrom, int iTo)
        {
            List<List<Token>> oArgs = new List<List<Token>> { new List<Token>() };
            int iDepth = 0;
            for (int k = iFrom; k < iTo; k++)
            {
                if (l[k].Is("(")) iDepth++;
                else if (l[k].Is(")")) iDepth--;
                if (iDepth == 0 && l[k].Is(",")) { oArgs.Add(new List<Token>()); continue; }
                oArgs[oArgs.Count - 1].Add(l[k]);
            }
            return oArgs;
        }

        private static string Join(List<Token> l)
        {
            StringBuilder oSb = new StringBuilder();
            foreach (Token t in l) oSb.Append(t.Value);
            return oSb.ToString().Trim();
        }

        /// <summary>
        /// SQL Server compares text ignoring trailing spaces: a text compared with "=" (in a condition, not a SET) loses
        /// its trailing spaces ("X = N'ab '" becomes "X = 'ab'").
        /// </summary>
        private static List<Token> TrimComparedLiterals(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].Kind != Kind.Text || !l[i].Value.EndsWith(" '")) continue;
                int p = Prev(l, i);
                if (p < 0 || !l[p].Is("=")) continue;
                bool bCondition = false;
                for (int k = p - 1; k >= 0; k--)
                {
                    if (l[k].Is("SET") || l[k].Is("VALUES")) break;
                    if (l[k].Is("WHERE") || l[k].Is("ON") || l[k].Is("AND") || l[k].Is("OR") || l[k].Is("WHEN") || l[k].Is("HAVING")) { bCondition = true; break; }
                }
                if (bCondition) l[i] = new Token(Kind.Text, l[i].Value.Substring(0, l[i].Value.Length - 1).TrimEnd(' ') + "'");
            }
            return l;
        }

        /// <summary>
        /// The column list of INSERT INTO t (a.x, y) names its columns without a table ("a.x" becomes "x"), as SQL Server
        /// reads it.
        /// </summary>
        private static List<Token> RewriteInsertColumns(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].Is("INSERT")) continue;
                int k = Next(l, i);
                if (k < l.Count && l[k].Is("INTO")) k = Next(l, k);
                while (k < l.Count && (l[k].Kind == Kind.Word || l[k].Kind == Kind.QuotedName || l[k].Is("."))) k = Next(l, k);
                if (k >= l.Count || !l[k].Is("(")) continue;
                int c = Close(l, k);
                for (int j = c - 1; j > k; j--)
                    if (l[j].Is(".") && j + 1 < c && l[j + 1].Kind == Kind.Word && j - 1 > k && l[j - 1].Kind == Kind.Word)
                    {
                        l.RemoveRange(j - 1, 2);
                        c -= 2;
                        j--;
                    }
                i = c;
            }
            return l;
        }

        /// <summary>EXEC name a, b (or a bare "name a, b" statement) becomes SELECT * FROM name(a, b).</summary>
        private static List<Token> RewriteExec(List<Token> oIn)
        {
            int iFirst = Next(oIn, -1);
            if (iFirst >= oIn.Count || oIn[iFirst].Kind != Kind.Word) return oIn;
            int iName = iFirst;
            if (oIn[iFirst].Is("EXEC") || oIn[iFirst].Is("EXECUTE")) iName = Next(oIn, iFirst);
            else if (oStatementWords.Contains(oIn[iFirst].Value)) return oIn;
            if (iName >= oIn.Count || oIn[iName].Kind != Kind.Word) return oIn;
            int iEnd = oIn.Count;
            for (int k = iName + 1; k < oIn.Count; k++) if (oIn[k].Is(";")) { iEnd = k; break; }
            List<List<Token>> oArgs = SplitArgs(oIn, iName + 1, iEnd);
            StringBuilder oSb = new StringBuilder("SELECT * FROM " + oIn[iName].Value + "(");
            bool bFirst = true;
            foreach (List<Token> oArg in oArgs)
            {
                string sArg = Join(oArg);
                if (sArg.Length == 0) continue;
                if (!bFirst) oSb.Append(", ");
                oSb.Append(sArg);
                bFirst = false;
            }
            oSb.Append(")");
            List<Token> oOut = new List<Token> { new Token(Kind.Space, oSb.ToString()) };
            if (iEnd < oIn.Count) oOut.AddRange(RewriteExec(oIn.GetRange(iEnd + 1, oIn.Count - iEnd - 1)).InsertSemicolon());
            return oOut;
        }

        /// <summary>
        /// A batch of SELECTs written one after the other without ";" (SQL Server takes "SELECT ... SELECT ...") gets its
        /// ";" before each SELECT that starts a new statement (a top-level SELECT after a statement that already had one).
        /// </summary>
        private static List<Token> SeparateStatements(List<Token> l)
        {
            List<Token> oOut = new List<Token>();
            int iDepth = 0;
            bool bHadSelect = false, bHadStatement = false;
            for (int i = 0; i < l.Count; i++)
            {
                Token t = l[i];
                if (t.Is("(")) iDepth++;
                else if (t.Is(")")) iDepth--;
                else if (t.Is(";") && iDepth == 0) bHadSelect = false;
                else if (iDepth == 0 && t.Is("SELECT"))
                {
                    int p = Prev(oOut, oOut.Count);
                    bool bContinues = p < 0 || oOut[p].Is("UNION") || oOut[p].Is("ALL") || oOut[p].Is("EXCEPT") || oOut[p].Is("INTERSECT") || oOut[p].Is("(") || oOut[p].Is(";");
                    if (bHadSelect && !bContinues) oOut.Add(new Token(Kind.Symbol, ";"));
                    bHadSelect = true;
                }
                else if (iDepth == 0 && (t.Is("INSERT") || t.Is("UPDATE") || t.Is("DELETE")))
                {
                    // "DELETE ... INSERT ...": a statement written after another one without ";".
                    int p = Prev(oOut, oOut.Count);
                    if (bHadStatement && p >= 0 && !(oOut[p].Is(";") || oOut[p].Is("ELSE") || oOut[p].Is("BEGIN") || oOut[p].Is("THEN")
                        || oOut[p].Is("ON") || oOut[p].Is("FOR") || oOut[p].Is(")")))
                        oOut.Add(new Token(Kind.Symbol, ";"));
                    bHadStatement = true;
                    bHadSelect = false;
                }
                if (iDepth == 0 && t.Is("SELECT")) bHadStatement = true;
                if (t.Is(";") && iDepth == 0) bHadStatement = false;
                oOut.Add(t);
            }
            return oOut;
        }

        /// <summary>
        /// An INSERT, UPDATE or DELETE written straight after the text or number closing the statement before it (SQL
        /// Server takes "... = N'x'UPDATE T ...") gets its ";".
        /// </summary>
        private static List<Token> SeparateDml(List<Token> l)
        {
            int iDepth = 0;
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].Is("(")) iDepth++;
                else if (l[i].Is(")")) iDepth--;
                else if (iDepth == 0 && (l[i].Is("INSERT") || l[i].Is("UPDATE") || l[i].Is("DELETE")))
                {
                    int p = Prev(l, i);
                    if (p >= 0 && (l[p].Kind == Kind.Text || l[p].Kind == Kind.Number)) l.Insert(i++, new Token(Kind.Symbol, ";"));
                }
            }
            return l;
        }

        /// <summary>
        /// SQL Server's joined UPDATE and DELETE, whose target is a table (or its alias) of the FROM clause, become PostgreSQL's
        /// UPDATE T AS a SET ... / DELETE FROM T AS a WHERE a.ctid IN (SELECT a.ctid FROM ... WHERE ...); "DELETE T WHERE" gets
        /// its FROM.
        /// </summary>
        private static List<Token> RewriteJoinedDml(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                bool bUpdate = l[i].Is("UPDATE");
                if (!bUpdate && !l[i].Is("DELETE")) continue;
                if (ParenDepth(l, i) != 0) continue;
                int iTarget = Next(l, i);
                if (iTarget >= l.Count || l[iTarget].Kind != Kind.Word || l[iTarget].Is("FROM")) continue;
                // The statement runs to a top-level ";", ELSE or END (CASE ... END aside).
                int iEnd = i, iParens = 0, iCase = 0, iSet = -1, iFrom = -1, iWhere = -1;
                for (iEnd = iTarget + 1; iEnd < l.Count; iEnd++)
                {
                    Token t = l[iEnd];
                    if (t.Is("(")) iParens++;
                    else if (t.Is(")")) iParens--;
                    else if (t.Is("CASE")) iCase++;
                    else if (iParens == 0 && iCase > 0 && t.Is("END")) iCase--;
                    else if (iParens == 0 && iCase == 0 && (t.Is(";") || t.Is("ELSE") || t.Is("END"))) break;
                    else if (iParens == 0 && iCase == 0 && t.Is("SET") && iSet < 0) iSet = iEnd;
                    else if (iParens == 0 && iCase == 0 && t.Is("FROM") && iFrom < 0) iFrom = iEnd;
                    else if (iParens == 0 && iCase == 0 && t.Is("WHERE") && iFrom >= 0 && iWhere < 0) iWhere = iEnd;
                }
                string sTarget = l[iTarget].Value;
                if (!bUpdate && iFrom < 0)
                {
                    l.Insert(iTarget, new Token(Kind.Space, "FROM "));
                    continue;
                }
                if (iFrom < 0 || (bUpdate && (iSet < 0 || iSet > iFrom))) continue;
                // The table and alias of the target in the FROM clause.
                string sTable = null, sAlias = null;
                HashSet<string> oOthers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                int iFromEnd = iWhere >= 0 ? iWhere : iEnd;
                for (int k = iFrom; k < iFromEnd; k++)
                {
                    if (!(l[k].Is("FROM") || l[k].Is("JOIN") || l[k].Is(","))) continue;
                    int t = Next(l, k);
                    if (t >= iFromEnd || l[t].Kind != Kind.Word) continue;
                    int a = Next(l, t);
                    if (a < iFromEnd && l[a].Is("AS")) a = Next(l, a);
                    string sName = a < iFromEnd && l[a].Kind == Kind.Word && !oJoinWords.Contains(l[a].Value) ? l[a].Value : null;
                    if (sTable == null && (string.Equals(sName, sTarget, StringComparison.OrdinalIgnoreCase) || string.Equals(l[t].Value, sTarget, StringComparison.OrdinalIgnoreCase)))
                    {
                        sTable = l[t].Value;
                        sAlias = sName ?? l[t].Value;
                    }
                    else oOthers.Add(sName ?? l[t].Value);
                }
                if (sTable == null) continue;
                StringBuilder oSb = new StringBuilder();
                if (bUpdate)
                {
                    List<Token> oSets = l.GetRange(iSet + 1, iFrom - iSet - 1);
                    // SET values taken from the other tables of the FROM clause: RewriteUpdateFrom's UPDATE ... FROM form.
                    bool bOthers = false;
                    for (int k = 0; k + 1 < oSets.Count; k++)
                        if (oSets[k].Kind == Kind.Word && oOthers.Contains(oSets[k].Value) && oSets[k + 1].Is(".")) bOthers = true;
                    if (bOthers) continue;
                    // SET a.COL = ... names the column alone in PostgreSQL.
                    for (int k = 0; k < oSets.Count; k++)
                    {
                        int p = Prev(oSets, k);
                        if (oSets[k].Kind == Kind.Word && (p < 0 || oSets[p].Is(",")) && k + 2 < oSets.Count && oSets[k + 1].Is(".") && ParenDepth(oSets, k) == 0)
                            oSets.RemoveRange(k, 2);
                    }
                    oSb.Append("UPDATE " + sTable + " AS " + sAlias + " SET " + Join(oSets));
                }
                else
                    oSb.Append("DELETE FROM " + sTable + " AS " + sAlias);
                oSb.Append(" WHERE " + sAlias + ".ctid IN (SELECT " + sAlias + ".ctid " + Join(l.GetRange(iFrom, iEnd - iFrom)) + ") ");
                List<Token> oNew = new List<Token>(l.GetRange(0, i)) { new Token(Kind.Space, oSb.ToString()) };
                oNew.AddRange(l.GetRange(iEnd, l.Count - iEnd));
                l = oNew;
            }
            return l;
        }

        private static readonly HashSet<string> oJoinWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "INNER", "LEFT", "RIGHT", "FULL", "CROSS", "OUTER", "JOIN", "ON", "WHERE", "SET", "AND", "OR"
        };

        private static int ParenDepth(List<Token> l, int i)
        {
            int iDepth = 0;
            for (int k = 0; k < i; k++)
            {
                if (l[k].Is("(")) iDepth++;
                else if (l[k].Is(")")) iDepth--;
            }
            return iDepth;
        }

        /// <summary>
        /// UPDATE A SET ... FROM T A INNER JOIN T2 B ON c [WHERE w] (the updated table named by its alias) becomes
        /// UPDATE T A SET ... FROM T2 B WHERE (c) [AND (w)].
        /// </summary>
        private static List<Token> RewriteUpdateFrom(List<Token> l)
        {
            int iUpdate = Next(l, -1);
            if (iUpdate >= l.Count || !l[iUpdate].Is("UPDATE")) return l;
            int iTarget = Next(l, iUpdate);
            int iFrom = -1, iJoin = -1, iOn = -1, iWhere = -1, iDepth = 0;
            for (int k = iTarget + 1; k < l.Count; k++)
            {
                if (l[k].Is("(")) iDepth++;
                else if (l[k].Is(")")) iDepth--;
                else if (iDepth > 0) continue;
                else if (l[k].Is(";")) return l;
                else if (iFrom < 0 && l[k].Is("FROM")) iFrom = k;
                else if (iFrom >= 0 && iJoin < 0 && l[k].Is("JOIN")) iJoin = k;
                else if (iJoin >= 0 && iOn < 0 && l[k].Is("ON")) iOn = k;
                else if (iOn >= 0 && iWhere < 0 && l[k].Is("WHERE")) iWhere = k;
            }
            if (iTarget >= l.Count || iFrom < 0 || iJoin < 0 || iOn < 0) return l;
            int iTable = Next(l, iFrom), iAlias = Next(l, iTable);
            if (iAlias >= l.Count || !string.Equals(l[iAlias].Value, l[iTarget].Value, StringComparison.OrdinalIgnoreCase)) return l;
            int iJoinEnd = Prev(l, iJoin);
            if (l[iJoinEnd].Is("INNER")) iJoinEnd = Prev(l, iJoinEnd);
            if (iJoinEnd != iAlias) return l;
            List<Token> oOut = new List<Token>();
            oOut.AddRange(l.GetRange(0, iTarget));
            oOut.Add(new Token(Kind.Word, l[iTable].Value + " " + l[iAlias].Value));
            oOut.AddRange(l.GetRange(iTarget + 1, iFrom + 1 - iTarget - 1));
            oOut.AddRange(l.GetRange(iJoin + 1, iOn - iJoin - 1));
            int iCondEnd = iWhere < 0 ? l.Count : iWhere;
            oOut.Add(new Token(Kind.Space, " WHERE ("));
            oOut.AddRange(l.GetRange(iOn + 1, iCondEnd - iOn - 1));
            oOut.Add(new Token(Kind.Space, ")"));
            if (iWhere >= 0)
            {
                oOut.Add(new Token(Kind.Space, " AND ("));
                oOut.AddRange(l.GetRange(iWhere + 1, l.Count - iWhere - 1));
                oOut.Add(new Token(Kind.Space, ")"));
            }
            return oOut;
        }

        /// <summary>OUTER APPLY (...) x becomes LEFT JOIN LATERAL (...) x ON TRUE; CROSS APPLY becomes CROSS JOIN LATERAL.</summary>
        private static List<Token> RewriteApply(List<Token> l)
        {
            List<Token> oOut = new List<Token>();
            for (int i = 0; i < l.Count; i++)
            {
                int k = Next(l, i);
                bool bOuter = l[i].Is("OUTER");
                if ((bOuter || l[i].Is("CROSS")) && k < l.Count && l[k].Is("APPLY"))
                {
                    oOut.Add(new Token(Kind.Space, bOuter ? "LEFT JOIN LATERAL" : "CROSS JOIN LATERAL"));
                    int iOpen = Next(l, k);
                    if (!bOuter || iOpen >= l.Count || !l[iOpen].Is("(")) { i = k; continue; }
                    int iClose = Close(l, iOpen);
                    int iAlias = Next(l, iClose);
                    if (iAlias < l.Count && l[iAlias].Is("AS")) iAlias = Next(l, iAlias);
                    int iLast = iAlias < l.Count && l[iAlias].Kind == Kind.Word ? iAlias : iClose;
                    oOut.AddRange(l.GetRange(k + 1, iLast - k));
                    oOut.Add(new Token(Kind.Space, " ON TRUE"));
                    i = iLast;
                    continue;
                }
                oOut.Add(l[i]);
            }
            return oOut;
        }

        /// <summary>
        /// x UNPIVOT (V FOR C IN (a, b)) AS u becomes x CROSS JOIN LATERAL (SELECT * FROM (VALUES ('a', x.a), ('b', x.b))
        /// AS dms_u (C, V) WHERE V IS NOT NULL) AS u: a row per column that is not NULL, its name in C and its value in V.
        /// </summary>
        private static List<Token> RewriteUnpivot(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].Is("UNPIVOT")) continue;
                int iSource = Prev(l, i), iOpen = Next(l, i);
                if (iSource < 0 || l[iSource].Kind != Kind.Word || iOpen >= l.Count || !l[iOpen].Is("(")) continue;
                int iClose = Close(l, iOpen);
                List<Token> oInner = l.GetRange(iOpen + 1, iClose - iOpen - 1).FindAll(t => t.Kind != Kind.Space);
                if (oInner.Count < 6 || !oInner[1].Is("FOR") || !oInner[3].Is("IN") || !oInner[4].Is("(")) continue;
                List<string> saValues = new List<string>();
                for (int k = 5; k < oInner.Count && !oInner[k].Is(")"); k++)
                    if (oInner[k].Kind == Kind.Word) saValues.Add("('" + oInner[k].Value + "', " + l[iSource].Value + "." + oInner[k].Value + ")");
                int iAlias = Next(l, iClose), iLast = iClose;
                string sAlias = "dms_unpivot";
                if (iAlias < l.Count && l[iAlias].Is("AS")) iAlias = Next(l, iAlias);
                if (iAlias < l.Count && l[iAlias].Kind == Kind.Word && !oStatementWords.Contains(l[iAlias].Value) && !l[iAlias].Is("END") && !l[iAlias].Is("WHERE"))
                {
                    sAlias = l[iAlias].Value;
                    iLast = iAlias;
                }
                string sNew = "CROSS JOIN LATERAL (SELECT * FROM (VALUES " + string.Join(", ", saValues) + ") AS dms_u (" + oInner[2].Value + ", "
                    + oInner[0].Value + ") WHERE " + oInner[0].Value + " IS NOT NULL) AS " + sAlias;
                List<Token> oNew = new List<Token>(l.GetRange(0, i)) { new Token(Kind.Space, sNew) };
                oNew.AddRange(l.GetRange(iLast + 1, l.Count - iLast - 1));
                l = oNew;
            }
            return l;
        }

        /// <summary>
        /// The ORDER BY of a UNION names the result's columns: "... UNION ... ORDER BY T.SL_NO" (which SQL Server takes)
        /// becomes "ORDER BY SL_NO".
        /// </summary>
        private static List<Token> RewriteUnionOrderBy(List<Token> l)
        {
            int iDepth = 0;
            bool bUnion = false;
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].Is("(")) iDepth++;
                else if (l[i].Is(")")) iDepth--;
                else if (iDepth == 0 && l[i].Is(";")) bUnion = false;
                else if (iDepth == 0 && l[i].Is("UNION")) bUnion = true;
                else if (iDepth == 0 && bUnion && l[i].Is("ORDER"))
                {
                    for (int k = i + 1; k < l.Count && !l[k].Is(";") && !l[k].Is(")"); k++)
                        if (l[k].Kind == Kind.Word && k + 2 < l.Count && l[k + 1].Is(".") && l[k + 2].Kind == Kind.Word)
                        {
                            l.RemoveRange(k, 2);
                        }
                    bUnion = false;
                }
            }
            return l;
        }

        private static List<Token> InsertSemicolon(this List<Token> l)
        {
            l.Insert(0, new Token(Kind.Symbol, ";"));
            return l;
        }

        /// <summary>CONVERT(type, x) becomes CAST(x AS type); CONVERT(varchar, x, style) becomes to_char(x, pattern).</summary>
        private static List<Token> RewriteConvert(List<Token> oIn)
        {
            List<Token> l = oIn;
            for (int i = 0; i < l.Count; i++)
            {
                if (!l[i].Is("CONVERT")) continue;
                int iOpen = Next(l, i);
                if (iOpen >= l.Count || !l[iOpen].Is("(")) continue;
                int iClose = Close(l, iOpen);
                List<List<Token>> oArgs = SplitArgs(l, iOpen + 1, iClose);
                if (oArgs.Count < 2) continue;
                string sType = Join(oArgs[0]);
                string sExpr = Join(RewriteConvert(oArgs[1]));
                string sNew;
                int iStyle;
                bool bText = sType.StartsWith("VARCHAR", StringComparison.OrdinalIgnoreCase) || sType.StartsWith("CHAR", StringComparison.OrdinalIgnoreCase)
                    || sType.StartsWith("TEXT", StringComparison.OrdinalIgnoreCase);
                if (oArgs.Count > 2 && int.TryParse(Join(oArgs[2]), NumberStyles.Integer, CultureInfo.InvariantCulture, out iStyle) && oDateStyles.ContainsKey(iStyle))
                {
                    string sPattern = oDateStyles[iStyle];
                    if (bText) sNew = "to_char(CAST(" + sExpr + " AS TIMESTAMP), '" + sPattern + "')";
                    else sNew = "CAST(to_timestamp(CAST(" + sExpr + " AS TEXT), '" + sPattern + "') AS " + sType + ")";
                }
                else if (bText)
                    sNew = "CAST(" + sExpr + " AS TEXT)";
                else
                    sNew = "CAST(" + sExpr + " AS " + sType + ")";
                List<Token> oNew = new List<Token>(l.GetRange(0, i)) { new Token(Kind.Space, sNew) };
                oNew.AddRange(l.GetRange(iClose + 1, l.Count - iClose - 1));
                l = oNew;
            }
            return l;
        }

        /// <summary>DATEADD(day, ...), DATEDIFF(dd, ...), DATEPART(mm, ...): the unit becomes a text argument.</summary>
        private static List<Token> RewriteDateUnits(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                if (!(l[i].Is("DATEADD") || l[i].Is("DATEDIFF") || l[i].Is("DATEPART") || l[i].Is("DATENAME"))) continue;
                int iOpen = Next(l, i);
                if (iOpen >= l.Count || !l[iOpen].Is("(")) continue;
                int iUnit = Next(l, iOpen);
                if (iUnit < l.Count && l[iUnit].Kind == Kind.Word) l[iUnit] = new Token(Kind.Text, "'" + l[iUnit].Value.ToLowerInvariant() + "'");
            }
            return l;
        }

        /// <summary>
        /// (SELECT sep + x [alias] FROM ... [ORDER BY o] FOR XML PATH('')[, ROOT('r')][, TYPE])[.value(...)], SQL Server's
        /// way of joining the rows' texts into one, becomes (SELECT string_agg(CAST((sep + x) AS TEXT), '' [ORDER BY o]) FROM
        /// ...). The alias goes: the typed form's .value reads the text of the elements it names.
        /// </summary>
        private static List<Token> RewriteForXmlPath(List<Token> l)
        {
            for (int i = 0; i < l.Count; i++)
            {
                int iXml = Next(l, i);
                if (!l[i].Is("FOR") || iXml >= l.Count || !l[iXml].Is("XML")) continue;
                int iOpen = -1, iDepth = 0;
                for (int k = i - 1; k >= 0 && iOpen < 0; k--)
                {
                    if (l[k].Is(")")) iDepth++;
                    else if (l[k].Is("(") && iDepth-- == 0) iOpen = k;
                }
                int iSelect = Next(l, iOpen);
                if (iOpen < 0 || !l[iSelect].Is("SELECT")) continue;
                int iFrom = -1, iOrder = -1;
                iDepth = 0;
                for (int k = iSelect + 1; k < i; k++)
                {
                    if (l[k].Is("(")) iDepth++;
                    else if (l[k].Is(")")) iDepth--;
                    else if (iDepth == 0 && iFrom < 0 && l[k].Is("FROM")) iFrom = k;
                    else if (iDepth == 0 && iFrom > 0 && l[k].Is("ORDER")) iOrder = k;
                }
                if (iFrom < 0) continue;
                List<Token> oList = l.GetRange(iSelect + 1, iFrom - iSelect - 1);
                int a = Prev(oList, oList.Count), b = a > 0 ? Prev(oList, a) : -1;
                if (b >= 0 && oList[a].Kind == Kind.Word && (oList[b].Is(")") || oList[b].Kind == Kind.Text || oList[b].Kind == Kind.Number
                    || (oList[b].Kind == Kind.Word && !oList[b].Is("DISTINCT") && !oList[b].Is("ALL"))))
                    oList = oList.GetRange(0, oList[b].Is("AS") ? b : a);
                int iLast = Close(l, iOpen), iDot = Next(l, iLast), iValue = Next(l, iDot), iArgs = Next(l, iValue);
                if (iArgs < l.Count && l[iDot].Is(".") && l[iValue].Is("value") && l[iArgs].Is("(")) iLast = Close(l, iArgs);
                List<Token> oNew = new List<Token>(l.GetRange(0, iSelect + 1)) { new Token(Kind.Space, " string_agg(CAST((") };
                oNew.AddRange(oList);
                oNew.Add(new Token(Kind.Space, ") AS TEXT), ''"));
                if (iOrder > 0) { oNew.Add(new Token(Kind.Space, " ")); oNew.AddRange(l.GetRange(iOrder, i - iOrder)); }
                oNew.Add(new Token(Kind.Space, ") "));
                oNew.AddRange(l.GetRange(iFrom, (iOrder > 0 ? iOrder : i) - iFrom));
                oNew.Add(new Token(Kind.Symbol, ")"));
                oNew.AddRange(l.GetRange(iLast + 1, l.Count - iLast - 1));
                l = oNew;
                i = iSelect;
            }
            return l;
        }

        /// <summary>
        /// In a condition, "column <> ''" compares the column as text: SQL Server takes '' for a date column as an empty date
        /// (1900-01-01), which PostgreSQL refuses; so a set date (or text) is not empty ("D <> ''" becomes "CAST(D AS TEXT) <> ''").
        /// </summary>
        private static List<Token> RewriteNotEmptyText(List<Token> l)
        {
            for (int i = 2; i < l.Count; i++)
            {
                int iGt = Prev(l, i), iLt = iGt - 1;
                if (l[i].Kind != Kind.Text || l[i].Value != "''" || iLt < 0 || !l[iGt].Is(">") || !l[iLt].Is("<")) continue;
                int iEnd = Prev(l, iLt), iStart = iEnd;
                while (iStart >= 2 && l[iStart].Kind == Kind.Word && l[iStart - 1].Is(".") && l[iStart - 2].Kind == Kind.Word) iStart -= 2;
                int p = Prev(l, iStart);
                if (iEnd < 0 || l[iEnd].Kind != Kind.Word || oStatementWords.Contains(l[iEnd].Value) || p < 0
                    || !(l[p].Is("WHERE") || l[p].Is("AND") || l[p].Is("OR") || l[p].Is("WHEN") || l[p].Is("ON") || l[p].Is("(") || l[p].Is("NOT"))) continue;
                List<Token> oNew = new List<Token>(l.GetRange(0, iStart)) { new Token(Kind.Space, "CAST(" + Join(l.GetRange(iStart, iEnd - iStart + 1)) + " AS TEXT)") };
                oNew.AddRange(l.GetRange(iEnd + 1, l.Count - iEnd - 1));
                i -= l.Count - oNew.Count;
                l = oNew;
            }
            return l;
        }

        /// <summary>"3AND" (a number written against the next word, which SQL Server reads as "3 AND") gets its space.</summary>
        private static List<Token> SeparateNumbers(List<Token> l)
        {
            for (int i = l.Count - 2; i >= 0; i--)
                if (l[i].Kind == Kind.Number && l[i + 1].Kind == Kind.Word && !System.Text.RegularExpressions.Regex.IsMatch(l[i + 1].Value, "^[eE][0-9]*$"))
                    l.Insert(i + 1, new Token(Kind.Space, " "));
            return l;
        }

        /// <summary>In a SELECT list, SQL Server's "NAME = expr" becomes "expr AS NAME".</summary>
        private static List<Token> RewriteSelectAliases(List<Token> l)
        {
            List<Token> oOut = new List<Token>(l);
            for (int iSel = oOut.Count - 1; iSel >= 0; iSel--)
            {
                if (!oOut[iSel].Is("SELECT")) continue;
                // The list's items: from after SELECT to the FROM (or the end) of its own level, split at its commas.
                List<int> liStarts = new List<int> { iSel + 1 };
                int iDepth = 0, iEnd = oOut.Count;
                for (int k = iSel + 1; k < oOut.Count; k++)
                {
                    if (oOut[k].Is("(")) iDepth++;
                    else if (oOut[k].Is(")")) { if (--iDepth < 0) { iEnd = k; break; } }
                    else if (iDepth == 0 && (oOut[k].Is("FROM") || oOut[k].Is("UNION") || oOut[k].Is(";") || oOut[k].Is("WHERE") || oOut[k].Is("INTO"))) { iEnd = k; break; }
                    else if (iDepth == 0 && oOut[k].Is(",")) liStarts.Add(k + 1);
                }
                for (int n = liStarts.Count - 1; n >= 0; n--)
                {
                    int a = Next(oOut, liStarts[n] - 1), b = a < iEnd ? Next(oOut, a) : iEnd;
                    int iItemEnd = n + 1 < liStarts.Count ? liStarts[n + 1] - 1 : iEnd;
                    if (a >= iItemEnd || b >= iItemEnd || oOut[a].Kind != Kind.Word || !IsPlainName(oOut[a].Value) || oStatementWords.Contains(oOut[a].Value)
                        || !oOut[b].Is("=") || (b + 1 < oOut.Count && (oOut[b + 1].Is("=") || oOut[b + 1].Is(">") || oOut[b + 1].Is("<")))) continue;
                    string sExpr = Join(oOut.GetRange(b + 1, iItemEnd - b - 1));
                    Token oItem = new Token(Kind.Space, " " + sExpr + " AS " + oOut[a].Value + " ");
                    oOut.RemoveRange(a, iItemEnd - a);
                    oOut.Insert(a, oItem);
                }
            }
            return oOut;
        }

        /// <summary>SELECT [DISTINCT] TOP n ... becomes SELECT [DISTINCT] ... LIMIT n, at the end of that SELECT's level.</summary>
        private static List<Token> RewriteTop(List<Token> l)
        {
            List<Token> oOut = new List<Token>();
            // Per open level: the LIMIT waiting for its level to close.
            Stack<string> oPending = new Stack<string>();
            oPending.Push(null);
            int iCase = 0;
            for (int i = 0; i < l.Count; i++)
            {
                Token t = l[i];
                if (t.Is("CASE")) iCase++;
                else if (t.Is("END") && iCase > 0) iCase--;
                // A top-level ELSE or END (CASE ... END aside) closes the statement of an IF branch.
                else if (iCase == 0 && oPending.Count == 1 && (t.Is("ELSE") || t.Is("END")) && oPending.Peek() != null)
                {
                    oOut.Add(new Token(Kind.Space, " LIMIT " + oPending.Pop() + " "));
                    oPending.Push(null);
                }
                if (t.Is("("))
                {
                    oPending.Push(null);
                    oOut.Add(t);
                    continue;
                }
                if (t.Is(")") || t.Is(";"))
                {
                    string sLimit = t.Is(")") ? (oPending.Count > 1 ? oPending.Pop() : null) : oPending.Pop();
                    if (t.Is(";")) oPending.Push(null);
                    if (sLimit != null) oOut.Add(new Token(Kind.Space, " LIMIT " + sLimit + " "));
                    oOut.Add(t);
                    continue;
                }
                if (t.Is("TOP"))
                {
                    int p = Prev(oOut, oOut.Count);
                    if (p >= 0 && (oOut[p].Is("SELECT") || oOut[p].Is("DISTINCT") || oOut[p].Is("ALL")))
                    {
                        int n = Next(l, i);
                        string sCount = null;
                        int iLast = n;
                        if (n < l.Count && l[n].Kind == Kind.Number) sCount = l[n].Value;
                        else if (n < l.Count && l[n].Is("("))
                        {
                            int c = Close(l, n);
                            sCount = Join(l.GetRange(n + 1, c - n - 1));
                            iLast = c;
                        }
                        if (sCount != null)
                        {
                            int k = Next(l, iLast);
                            if (k < l.Count && l[k].Is("PERCENT")) { sCount = null; iLast = k; }
                            else if (k < l.Count && l[k].Is("WITH") && Next(l, k) < l.Count && l[Next(l, k)].Is("TIES")) iLast = Next(l, k);
                            oPending.Pop();
                            oPending.Push(sCount);
                            i = iLast;
                            continue;
                        }
                    }
                }
                oOut.Add(t);
            }
            string sEnd = oPending.Count > 0 ? oPending.Pop() : null;
            if (sEnd != null) oOut.Add(new Token(Kind.Space, " LIMIT " + sEnd));
            return oOut;
        }

        /// <summary>
        /// A batch DECLARE @a type ... SELECT @a = x FROM ... ... SELECT ... @a ... (each variable set by a SELECT of its own, then
        /// read by the last SELECT) becomes that last SELECT with each variable read as its query: SELECT ... (SELECT x FROM ...) ...
        /// </summary>
        private static List<Token> RewriteDeclare(List<Token> l)
        {
            int i = Next(l, -1), iDepth = 0;
            if (i >= l.Count || !l[i].Is("DECLARE")) return l;
            List<int> oSelects = new List<int>();
            for (int k = i; k < l.Count; k++)
            {
                if (l[k].Is("(")) iDepth++;
                else if (l[k].Is(")")) iDepth--;
                else if (iDepth == 0 && l[k].Is("SELECT")) oSelects.Add(k);
            }
            Dictionary<string, List<Token>> oVars = new Dictionary<string, List<Token>>(StringComparer.OrdinalIgnoreCase);
            for (int n = 0; n < oSelects.Count - 1; n++)
            {
                int v = Next(l, oSelects[n]), e = Next(l, v), iEnd = oSelects[n + 1];
                if (e >= iEnd || !l[v].Value.StartsWith("@") || !l[e].Is("=")) return l;
                while (l[iEnd - 1].Kind == Kind.Space || l[iEnd - 1].Is(";")) iEnd--;
                List<Token> oQuery = new List<Token> { new Token(Kind.Symbol, "("), l[oSelects[n]], new Token(Kind.Space, " ") };
                oQuery.AddRange(l.GetRange(e + 1, iEnd - e - 1));
                oQuery.Add(new Token(Kind.Symbol, ")"));
                oVars[l[v].Value] = oQuery;
            }
            if (oVars.Count == 0) return l;
            List<Token> oOut = new List<Token>();
            for (int k = oSelects[oSelects.Count - 1]; k < l.Count; k++)
                if (l[k].Kind == Kind.Word && oVars.ContainsKey(l[k].Value)) oOut.AddRange(oVars[l[k].Value]); else oOut.Add(l[k]);
            return oOut;
        }

        /// <summary>
        /// A batch with IF [NOT] EXISTS (...) stmt [ELSE stmt] (BEGIN ... END blocks allowed) becomes a DO block of
        /// PL/pgSQL: DO $dms$ BEGIN IF ... THEN ...; ELSE ...; END IF; END $dms$.
        /// </summary>
        private static List<Token> RewriteIf(List<Token> l)
        {
            int iFirst = Next(l, -1);
            if (iFirst >= l.Count || !l[iFirst].Is("IF")) return l;
            StringBuilder oSb = new StringBuilder("DO $dms$ BEGIN ");
            int i = iFirst;
            while (i < l.Count) i = Statement(l, i, l.Count, oSb);
            oSb.Append(" END $dms$");
            return new List<Token> { new Token(Kind.Space, oSb.ToString()) };
        }

        /// <summary>
        /// A batch IF cond SELECT ... [ELSE SELECT ...] whose branches are one SELECT each (BEGIN ... END allowed, ELSE IF ...
        /// the same way) gives rows: it becomes SELECT * FROM (a) dms_if WHERE cond UNION ALL SELECT * FROM (b) dms_else WHERE NOT (cond).
        /// </summary>
        private static List<Token> RewriteSelectIf(List<Token> l)
        {
            string sNew;
            int iNext = SelectIf(l, Next(l, -1), out sNew);
            if (sNew == null) return l;
            for (int k = iNext; k < l.Count; k++) if (l[k].Kind != Kind.Space && !l[k].Is(";")) return l;
            return new List<Token> { new Token(Kind.Space, sNew) };
        }

        /// <summary>The IF at i whose branches are one SELECT each (as SelectBranch reads them) as one SELECT in rsSelect, null where it is not.</summary>
        private static int SelectIf(List<Token> l, int i, out string rsSelect)
        {
            rsSelect = null;
            if (i >= l.Count || !l[i].Is("IF")) return l.Count;
            int iThen = i + 1, iDepth = 0;
            for (; iThen < l.Count; iThen++)
            {
                if (l[iThen].Is("(")) iDepth++;
                else if (l[iThen].Is(")")) iDepth--;
                else if (iDepth == 0 && l[iThen].Kind == Kind.Word && (oStatementWords.Contains(l[iThen].Value) || l[iThen].Is("ELSE"))) break;
            }
            if (iThen >= l.Count || !(l[iThen].Is("SELECT") || l[iThen].Is("BEGIN"))) return l.Count;
            string sCond = Join(l.GetRange(i + 1, iThen - i - 1)), sThen, sElse = null;
            int iNext = SelectBranch(l, iThen, out sThen);
            if (sThen == null) return iNext;
            int e = Next(l, iNext - 1);
            if (e < l.Count && l[e].Is("ELSE"))
            {
                iNext = SelectBranch(l, e + 1, out sElse);
                if (sElse == null) return iNext;
            }
            rsSelect = "SELECT * FROM (" + sThen + ") dms_if WHERE " + sCond;
            if (sElse != null) rsSelect += " UNION ALL SELECT * FROM (" + sElse + ") dms_else WHERE NOT (" + sCond + ")";
            return iNext;
        }

        /// <summary>The one SELECT of an IF branch at i (plain, in BEGIN ... END or an IF of such) in rsSelect, null where the branch is anything else.</summary>
        private static int SelectBranch(List<Token> l, int i, out string rsSelect)
        {
            rsSelect = null;
            i = Next(l, i - 1);
            if (i < l.Count && l[i].Is("IF")) return SelectIf(l, i, out rsSelect);
            int iEnd = l.Count, iAfter = -1;
            if (i < l.Count && l[i].Is("BEGIN"))
            {
                iEnd = BlockEnd(l, i, l.Count);
                iAfter = iEnd + 1;
                i = Next(l, i);
            }
            while (i < iEnd && l[i].Is(";")) i = Next(l, i);
            if (i >= iEnd || !l[i].Is("SELECT")) return iEnd;
            int j = StatementEnd(l, i, iEnd);
            if (iAfter >= 0)
                for (int k = j; k < iEnd; k++) if (l[k].Kind != Kind.Space && !l[k].Is(";")) return iEnd;
            rsSelect = Join(l.GetRange(i, j - i));
            return iAfter >= 0 ? iAfter : j;
        }

        /// <summary>Writes the statement starting at or after i (up to iEnd) as PL/pgSQL; returns where the next one starts.</summary>
        private static int Statement(List<Token> l, int i, int iEnd, StringBuilder oSb)
        {
            i = Next(l, i - 1);
            while (i < iEnd && l[i].Is(";")) i = Next(l, i);
            if (i >= iEnd) return iEnd;
            if (l[i].Is("BEGIN"))
            {
                int iClose = BlockEnd(l, i, iEnd);
                int k = i + 1;
                while (k < iClose) k = Statement(l, k, iClose, oSb);
                return iClose + 1;
            }
            if (l[i].Is("IF"))
            {
                int iThen = i + 1, iDepth = 0;
                for (; iThen < iEnd; iThen++)
                {
                    if (l[iThen].Is("(")) iDepth++;
                    else if (l[iThen].Is(")")) iDepth--;
                    else if (iDepth == 0 && l[iThen].Kind == Kind.Word && oStatementWords.Contains(l[iThen].Value) && !l[iThen].Is("SELECT")) break;
                }
                oSb.Append("IF " + Join(l.GetRange(i + 1, iThen - i - 1)) + " THEN ");
                int iNext = Statement(l, iThen, iEnd, oSb);
                int e = Next(l, iNext - 1);
                if (e < iEnd && l[e].Is("ELSE"))
                {
                    oSb.Append(" ELSE ");
                    iNext = Statement(l, e + 1, iEnd, oSb);
                }
                oSb.Append(" END IF; ");
                return iNext;
            }
            int j = StatementEnd(l, i, iEnd);
            string sStmt = Join(l.GetRange(i, j - i));
            if (l[i].Is("SELECT")) sStmt = "PERFORM" + sStmt.Substring(6);
            oSb.Append(sStmt + "; ");
            return j < iEnd && l[j].Is(";") ? j + 1 : j;
        }

        /// <summary>Where the plain statement at i ends (iEnd at the latest): at a top-level ";", ELSE or END (CASE ... END aside).</summary>
        private static int StatementEnd(List<Token> l, int i, int iEnd)
        {
            int j = i, iParens = 0, iCase = 0;
            for (; j < iEnd; j++)
            {
                if (l[j].Is("(")) iParens++;
                else if (l[j].Is(")")) iParens--;
                else if (l[j].Is("CASE")) iCase++;
                else if (iParens == 0 && iCase > 0 && l[j].Is("END")) iCase--;
                else if (iParens == 0 && iCase == 0 && (l[j].Is(";") || l[j].Is("ELSE") || l[j].Is("END"))) break;
            }
            return j;
        }

        /// <summary>Index of the END closing the BEGIN at iBegin (CASE ... END counted).</summary>
        private static int BlockEnd(List<Token> l, int iBegin, int iEnd)
        {
            int iDepth = 0;
            for (int k = iBegin; k < iEnd; k++)
            {
                if (l[k].Is("BEGIN") || l[k].Is("CASE")) iDepth++;
                else if (l[k].Is("END") && --iDepth == 0) return k;
            }
            return iEnd;
        }
    }
}
