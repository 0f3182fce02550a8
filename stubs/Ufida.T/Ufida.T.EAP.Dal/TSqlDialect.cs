// Part of the data access stand-in (Ufida.T.EAP.Dal): rewrites the T-SQL forms that the given SQL uses and PostgreSQL
// can't take, before DBSession runs it. What PostgreSQL takes itself (dbo. names, N'...', isnull, getdate) stays as it is.
using System.Collections.Generic;
using System.Text;

namespace Ufida.T.EAP.Dal
{
    /// <summary>[name] becomes "name" (in lower case, as PostgreSQL keeps plain names); SELECT [DISTINCT] TOP n becomes a
    /// LIMIT n at the end of that SELECT; UPDATE t SET … FROM t [INNER JOIN a ON c …] [WHERE w], with the target repeated
    /// in FROM, becomes UPDATE t SET … [FROM a, … WHERE c AND … AND (w)]; UPDATE x SET x.c = … FROM t x …, the target named
    /// by its alias, becomes UPDATE t x SET c = … the same way; a number that a word follows at once (12group) gets a
    /// space; a statement that follows another with no separator gets a ';'; an empty string compared (=, &lt;&gt;, !=) with
    /// a value is typed text, which db/schema.sql's operators compare with a number as SQL Server does ('' as 0). String
    /// literals and comments are left alone otherwise.</summary>
    public static class TSqlDialect
    {
        private enum Kind { Space, Comment, Text, Name, Word, Symbol }

        private class Token
        {
            public Kind Kind;
            public string Text;

            public Token(Kind kind, string text)
            {
                Kind = kind;
                Text = text;
            }

            public bool Is(string word)
            {
                return (Kind == Kind.Word || Kind == Kind.Symbol) && string.Equals(Text, word, System.StringComparison.OrdinalIgnoreCase);
            }
        }

        public static string ToPostgreSql(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            List<Token> tokens = MoveTopToLimit(SeparateStatements(TypeComparedEmptyStrings(Tokenize(sql))));
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Is("update"))
                {
                    DropRepeatedUpdateTarget(tokens, i);
                }
            }
            StringBuilder result = new StringBuilder(sql.Length + 16);
            tokens.ForEach(token => result.Append(token.Text));
            return result.ToString();
        }

        private static List<Token> Tokenize(string sql)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                char next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                int start = i;
                Kind kind;
                if (char.IsWhiteSpace(c))
                {
                    while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
                    kind = Kind.Space;
                }
                else if (c == '-' && next == '-')
                {
                    i = sql.IndexOf('\n', i);
                    i = i < 0 ? sql.Length : i;
                    kind = Kind.Comment;
                }
                else if (c == '/' && next == '*')
                {
                    i = sql.IndexOf("*/", i + 2, System.StringComparison.Ordinal);
                    i = i < 0 ? sql.Length : i + 2;
                    kind = Kind.Comment;
                }
                else if (c == '\'')
                {
                    i++;
                    while (i < sql.Length && (sql[i] != '\'' || (i + 1 < sql.Length && sql[i + 1] == '\'')))
                    {
                        i += sql[i] == '\'' ? 2 : 1;
                    }
                    i = System.Math.Min(i + 1, sql.Length);
                    kind = Kind.Text;
                }
                else if (c == '"' || (c == '[' && sql.IndexOf(']', i) > 0))
                {
                    i = sql.IndexOf(c == '"' ? '"' : ']', i + 1);
                    i = i < 0 ? sql.Length : i + 1;
                    string name = sql.Substring(start + 1, i - start - 2);
                    tokens.Add(new Token(Kind.Name, "\"" + (c == '"' ? name : name.ToLowerInvariant()) + "\""));
                    continue;
                }
                else if (char.IsDigit(c))
                {
                    // A number ends where a letter follows it (T-SQL reads 12group as 12 group; PostgreSQL wants the space),
                    // save an exponent or a binary literal's x.
                    while (i < sql.Length && char.IsDigit(sql[i])) i++;
                    tokens.Add(new Token(Kind.Word, sql.Substring(start, i - start)));
                    if (i < sql.Length && (char.IsLetter(sql[i]) || sql[i] == '_') && "eExX".IndexOf(sql[i]) < 0)
                    {
                        tokens.Add(new Token(Kind.Space, " "));
                    }
                    continue;
                }
                else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$')
                {
                    while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || "_@#$".IndexOf(sql[i]) >= 0)) i++;
                    kind = Kind.Word;
                }
                else
                {
                    i++;
                    kind = Kind.Symbol;
                }
                tokens.Add(new Token(kind, sql.Substring(start, i - start)));
            }
            return tokens;
        }

        /// <summary>'' beside =, &lt;&gt; or != becomes ''::text: PostgreSQL would read it as the number that it is compared
        /// with, and refuse it.</summary>
        private static List<Token> TypeComparedEmptyStrings(List<Token> tokens)
        {
            for (int i = 0; i < tokens.Count; i++)
            {
                if (tokens[i].Kind != Kind.Text || tokens[i].Text != "''")
                {
                    continue;
                }
                string before = "", after = "";
                for (int k = Previous(tokens, i - 1); k >= 0 && tokens[k].Kind == Kind.Symbol && "<>!=".Contains(tokens[k].Text); k--)
                {
                    before = tokens[k].Text + before;
                }
                for (int k = Next(tokens, i + 1); k < tokens.Count && tokens[k].Kind == Kind.Symbol && "<>!=".Contains(tokens[k].Text); k++)
                {
                    after += tokens[k].Text;
                }
                if (System.Array.IndexOf(new[] { "=", "<>", "!=" }, before.Length > 0 ? before : after) >= 0)
                {
                    tokens[i] = new Token(Kind.Text, "''::text");
                }
            }
            return tokens;
        }

        private static int Previous(List<Token> tokens, int i)
        {
            while (i >= 0 && (tokens[i].Kind == Kind.Space || tokens[i].Kind == Kind.Comment)) i--;
            return i;
        }

        private static int Next(List<Token> tokens, int i)
        {
            while (i < tokens.Count && (tokens[i].Kind == Kind.Space || tokens[i].Kind == Kind.Comment)) i++;
            return i;
        }

        private static bool IsNumber(List<Token> tokens, int i)
        {
            return i < tokens.Count && tokens[i].Kind == Kind.Word && char.IsDigit(tokens[i].Text[0]);
        }

        private static List<Token> MoveTopToLimit(List<Token> tokens)
        {
            List<Token> result = new List<Token>(tokens.Count);
            Dictionary<int, string> limits = new Dictionary<int, string>();
            Token previous = null;
            int depth = 0;
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (token.Is("top") && previous != null && (previous.Is("select") || previous.Is("distinct")))
                {
                    int n = Next(tokens, i + 1);
                    if (IsNumber(tokens, n))
                    {
                        limits[depth] = tokens[n].Text;
                        i = n;
                        continue;
                    }
                    if (n < tokens.Count && tokens[n].Is("(") && IsNumber(tokens, Next(tokens, n + 1)) && Next(tokens, Next(tokens, n + 1) + 1) < tokens.Count && tokens[Next(tokens, Next(tokens, n + 1) + 1)].Is(")"))
                    {
                        limits[depth] = tokens[Next(tokens, n + 1)].Text;
                        i = Next(tokens, Next(tokens, n + 1) + 1);
                        continue;
                    }
                }
                if (token.Is(")") || token.Is(";"))
                {
                    AddLimit(result, limits, depth);
                }
                depth += token.Is("(") ? 1 : token.Is(")") ? -1 : 0;
                result.Add(token);
                if (token.Kind != Kind.Space && token.Kind != Kind.Comment)
                {
                    previous = token;
                }
            }
            AddLimit(result, limits, depth);
            return result;
        }

        private static void AddLimit(List<Token> result, Dictionary<int, string> limits, int depth)
        {
            string limit;
            if (limits.TryGetValue(depth, out limit))
            {
                result.Add(new Token(Kind.Space, "\n"));
                result.Add(new Token(Kind.Word, "LIMIT " + limit));
                limits.Remove(depth);
            }
        }

        /// <summary>The end of the parts of a name (a.b.c) that begins at i.</summary>
        private static int NameEnd(List<Token> tokens, int i)
        {
            while (i < tokens.Count && (tokens[i].Kind == Kind.Word || tokens[i].Kind == Kind.Name))
            {
                int dot = Next(tokens, i + 1);
                if (dot >= tokens.Count || !tokens[dot].Is(".")) return i + 1;
                i = Next(tokens, dot + 1);
            }
            return i;
        }

        private static string Unquoted(Token token)
        {
            return token.Text.Trim('"').ToLowerInvariant();
        }

        private static readonly string[] StatementStarts = { "update", "insert", "delete", "select", "exec", "execute", "declare", "merge" };
        private static readonly string[] JoinWords = { "inner", "join", "left", "right", "full", "cross", "outer", "where" };

        private static bool IsAny(Token token, string[] words)
        {
            return System.Array.Exists(words, token.Is);
        }

        /// <summary>The index of the first token at the statement's level from i on that is one of words (or ends the
        /// statement, if stops), else end.</summary>
        private static int Find(List<Token> tokens, int i, int end, string[] words, bool stops)
        {
            int depth = 0;
            for (; i < end; i++)
            {
                Token token = tokens[i];
                if (depth == 0 && (IsAny(token, words) || (stops && (token.Is(";") || token.Is(")") || IsAny(token, StatementStarts)))))
                {
                    return i;
                }
                depth += token.Is("(") ? 1 : token.Is(")") ? -1 : 0;
            }
            return end;
        }

        private static readonly string[] Separated = { "update", "insert", "delete" };
        private static readonly string[] Continuing = { "then", "for", "on", "else", "do" };

        /// <summary>An UPDATE, INSERT or DELETE at the batch's level after a complete statement (T-SQL runs "update a … update
        /// b …" as two statements) gets the ';' before it that PostgreSQL needs; one after THEN, FOR, ON, ELSE or DO belongs to
        /// the statement before it.</summary>
        private static List<Token> SeparateStatements(List<Token> tokens)
        {
            int depth = 0;
            bool started = false;
            Token previous = null;
            for (int i = 0; i < tokens.Count; i++)
            {
                Token token = tokens[i];
                if (depth == 0 && IsAny(token, StatementStarts))
                {
                    if (started && IsAny(token, Separated) && !previous.Is(";") && !IsAny(previous, Continuing))
                    {
                        tokens.Insert(i++, new Token(Kind.Symbol, ";"));
                    }
                    started = true;
                }
                depth += token.Is("(") ? 1 : token.Is(")") ? -1 : 0;
                if (token.Kind != Kind.Space && token.Kind != Kind.Comment)
                {
                    previous = token;
                }
            }
            return tokens;
        }

        private static void DropRepeatedUpdateTarget(List<Token> tokens, int update)
        {
            int target = Next(tokens, update + 1);
            int targetEnd = NameEnd(tokens, target);
            int set = Next(tokens, targetEnd);
            if (targetEnd == target || set >= tokens.Count || !tokens[set].Is("set"))
            {
                return;
            }
            int end = Find(tokens, set + 1, tokens.Count, new string[0], true);
            int from = Find(tokens, set + 1, end, new[] { "from" }, false);
            int first = Next(tokens, from + 1);
            int firstEnd = NameEnd(tokens, first);
            if (from >= end || firstEnd == first)
            {
                return;
            }
            int rest = Next(tokens, firstEnd);
            int alias = -1;
            if (Unquoted(tokens[firstEnd - 1]) != Unquoted(tokens[targetEnd - 1]))
            {
                // UPDATE a SET … FROM t [AS] a …: the target named by its alias in FROM.
                alias = rest < end && tokens[rest].Is("as") ? Next(tokens, rest + 1) : rest;
                if (alias >= end || tokens[alias].Kind != Kind.Word || Unquoted(tokens[alias]) != Unquoted(tokens[targetEnd - 1]))
                {
                    return;
                }
                rest = Next(tokens, alias + 1);
            }
            if (rest < end && !IsAny(tokens[rest], JoinWords))
            {
                return;
            }
            string aliased = alias < 0 ? null : Text(tokens, first, firstEnd) + " " + tokens[alias].Text;
            List<string> tables = new List<string>();
            List<string> conditions = new List<string>();
            while (rest < end && !tokens[rest].Is("where"))
            {
                int join = tokens[rest].Is("inner") ? Next(tokens, rest + 1) : rest;
                if (!tokens[join].Is("join"))
                {
                    return;
                }
                int on = Find(tokens, join + 1, end, new[] { "on" }, false);
                rest = Find(tokens, on + 1, end, JoinWords, false);
                if (on >= end)
                {
                    return;
                }
                tables.Add(Text(tokens, join + 1, on).Trim());
                conditions.Add("(" + Text(tokens, on + 1, rest).Trim() + ")");
            }
            if (rest < end)
            {
                conditions.Add("(" + Text(tokens, rest + 1, end) + "\n)");
            }
            string replaced = (tables.Count > 0 ? "FROM " + string.Join(", ", tables) + " " : "")
                + (conditions.Count > 0 ? "WHERE " + string.Join(" AND ", conditions) + " " : "");
            tokens.RemoveRange(from, end - from);
            tokens.Insert(from, new Token(Kind.Space, replaced));
            if (aliased != null)
            {
                // UPDATE t a SET c = …: PostgreSQL names the target's columns in SET without the alias.
                string name = Unquoted(tokens[targetEnd - 1]);
                int depth = 0;
                bool start = true;
                for (int i = set + 1; i < from; i++)
                {
                    Token token = tokens[i];
                    if (token.Kind == Kind.Space || token.Kind == Kind.Comment)
                    {
                        continue;
                    }
                    int dot = Next(tokens, i + 1);
                    if (start && depth == 0 && token.Kind == Kind.Word && Unquoted(token) == name && dot < from && tokens[dot].Is("."))
                    {
                        int column = Next(tokens, dot + 1);
                        tokens.RemoveRange(i, column - i);
                        from -= column - i;
                        token = tokens[i];
                    }
                    start = depth == 0 && token.Is(",");
                    depth += token.Is("(") ? 1 : token.Is(")") ? -1 : 0;
                }
                tokens.RemoveRange(target, targetEnd - target);
                tokens.Insert(target, new Token(Kind.Space, aliased));
            }
        }

        private static string Text(List<Token> tokens, int start, int end)
        {
            StringBuilder text = new StringBuilder();
            for (int i = start; i < end; i++)
            {
                text.Append(tokens[i].Text);
            }
            return text.ToString();
        }
    }
}
