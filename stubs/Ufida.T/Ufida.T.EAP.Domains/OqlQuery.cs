// Stand-in for the platform's OQL engine, which no part holds: runs an OQL select list and where (with its order by)
// over the kept vouchers' DTO graphs in memory. A row is the DTO asked about and the DTOs that hold it (a line, its
// voucher). A path's first name may name one of them by its type (SaleOrderDetailDTO, SaleOrder) or be a field of one;
// [a.b] is a.b; a reference compares by its ID, an enumeration item by its Id; a path through a voucher's lines
// (ManufactureOrderDetails.SaleDeliveryId) compares true where any line's does. Conditions: and, or, not, = <> < > <= >=,
// like, in (...), between, is null, + - * /, isnull/coalesce/abs/upper/lower. A sub-query in `in (select ...)` runs as SQL on
// the database (the kept vouchers' tables); one elsewhere is refused. A column is
// named by its path ('.' as '_') or its alias; an empty select list gives each field of the row's DTOs and the code
// and name of their references that holds a value in some row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Ufida.T.EAP.Domains
{
    public class OqlQuery
    {
        private readonly List<Tuple<string, Func<object[], object>>> columns = new List<Tuple<string, Func<object[], object>>>();
        private readonly Func<object[], object> condition;
        private readonly List<Tuple<Func<object[], object>, bool>> order = new List<Tuple<Func<object[], object>, bool>>();
        private readonly bool distinct;
        private readonly int? top;

        public OqlQuery(string select, string where) : this(select, where, false)
        {
        }

        public OqlQuery(string select, string where, bool distinct)
        {
            select = (select ?? string.Empty).Trim();
            Match d = Regex.Match(select, @"^distinct\s+", RegexOptions.IgnoreCase);
            this.distinct = distinct || d.Success;
            select = select.Substring(d.Length);
            // TOP n (SQL Server's): at most n rows.
            Match t = Regex.Match(select, @"^top\s+(\d+)\s+", RegexOptions.IgnoreCase);
            top = t.Success ? int.Parse(t.Groups[1].Value) : (int?)null;
            select = select.Substring(t.Length);
            foreach (string field in Split(select))
            {
                Match alias = Regex.Match(field, @"^(.*?)\s+as\s+(\w+)$", RegexOptions.IgnoreCase);
                string expression = alias.Success ? alias.Groups[1].Value : field;
                columns.Add(Tuple.Create(alias.Success ? alias.Groups[2].Value : expression.Replace("[", string.Empty).Replace("]", string.Empty).Replace('.', '_').Trim(),
                    new Parser(expression).Whole()));
            }
            var parser = new Parser(Regex.Replace(where ?? string.Empty, @"^\s*(and|or)\s+", string.Empty, RegexOptions.IgnoreCase));
            condition = parser.Condition();
            foreach (Tuple<Func<object[], object>, bool> key in parser.OrderBy())
            {
                order.Add(key);
            }
        }

        /// <summary>The top-level parts of a list separated by commas.</summary>
        private static IEnumerable<string> Split(string list)
        {
            int depth = 0, start = 0;
            bool quoted = false;
            for (int i = 0; i <= list.Length; i++)
            {
                char c = i < list.Length ? list[i] : ',';
                if (c == '\'') quoted = !quoted;
                else if (!quoted && c == '(') depth++;
                else if (!quoted && c == ')') depth--;
                else if (!quoted && depth == 0 && c == ',')
                {
                    string part = list.Substring(start, i - start).Trim();
                    if (part.Length > 0) yield return part;
                    start = i + 1;
                }
            }
        }

        /// <summary>Whether the table ends with the ID of each row's DTO (where the select list names no ID).</summary>
        public bool WithId { get; set; }

        public bool Meets(object[] row)
        {
            return true.Equals(condition(row));
        }

        /// <summary>The rows that meet the where, in its order.</summary>
        public List<object[]> Filter(IEnumerable<object[]> rows)
        {
            List<object[]> found = rows.Where(Meets).ToList();
            if (order.Count > 0)
            {
                found.Sort((a, b) =>
                {
                    foreach (Tuple<Func<object[], object>, bool> key in order)
                    {
                        int c = Compare(key.Item1(a), key.Item1(b)) ?? (key.Item1(a) == null ? (key.Item1(b) == null ? 0 : -1) : 1);
                        if (c != 0) return key.Item2 ? -c : c;
                    }
                    return 0;
                });
            }
            return top.HasValue ? found.Take(top.Value).ToList() : found;
        }

        /// <summary>The select list's columns of the rows that meet the where.</summary>
        public Ufida.T.EAP.Data.UFTable Table(IEnumerable<object[]> rows)
        {
            List<object[]> found = Filter(rows);
            List<Tuple<string, Func<object[], object>>> fields = columns.Count > 0 ? columns.ToList() : found.Count > 0 ? DefaultColumns(found[0]) : new List<Tuple<string, Func<object[], object>>>();
            if (WithId && !fields.Any(f => string.Equals(f.Item1, "ID", StringComparison.OrdinalIgnoreCase)))
            {
                fields.Add(Tuple.Create<string, Func<object[], object>>("ID", r => Get(r[0], "ID")));
            }
            var values = found.Select(row => fields.Select(f => Cell(f.Item2(row))).ToArray()).ToList();
            if (columns.Count == 0)
            {
                // Of all the fields, those that hold a value in some row.
                int[] held = Enumerable.Range(0, fields.Count).Where(i => values.Any(v => v[i] != null)).ToArray();
                fields = held.Select(i => fields[i]).ToList();
                values = values.Select(v => held.Select(i => v[i]).ToArray()).ToList();
            }
            var table = new DataTable();
            for (int i = 0; i < fields.Count; i++)
            {
                string name = fields[i].Item1;
                for (int n = 2; table.Columns.Contains(name); n++) name = fields[i].Item1 + n;
                object first = values.Select(v => v[i]).FirstOrDefault(v => v != null);
                table.Columns.Add(name, first == null ? typeof(object) : first.GetType());
            }
            var seen = new HashSet<string>();
            foreach (object[] value in values)
            {
                if (distinct && !seen.Add(string.Join("\u0001", value.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)))))
                {
                    continue;
                }
                DataRow row = table.NewRow();
                for (int i = 0; i < value.Length; i++)
                {
                    try { row[i] = value[i] ?? DBNull.Value; } catch (ArgumentException) { row[i] = DBNull.Value; }
                }
                table.Rows.Add(row);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>The same, with how many rows there are and on how many pages (1 where the size is 0 or less).</summary>
        public static Ufida.T.EAP.Data.UFTable Page(Ufida.T.EAP.Data.UFTable table, int currentPage, int pageSize, out int totalCount, out int totalPage)
        {
            totalCount = table.Count;
            totalPage = pageSize <= 0 ? 1 : (totalCount + pageSize - 1) / pageSize;
            return Page(table, currentPage, pageSize);
        }

        /// <summary>The rows of the page (from 1; all where the size is 0 or less).</summary>
        public static Ufida.T.EAP.Data.UFTable Page(Ufida.T.EAP.Data.UFTable table, int currentPage, int pageSize)
        {
            if (pageSize <= 0)
            {
                return table;
            }
            DataTable page = table.DataTable.Clone();
            foreach (DataRow row in table.DataTable.Rows.Cast<DataRow>().Skip((System.Math.Max(currentPage, 1) - 1) * pageSize).Take(pageSize))
            {
                page.ImportRow(row);
            }
            return new Ufida.T.EAP.Data.UFTable(page);
        }

        /// <summary>A cell's value: a reference's ID, an enumeration item's Id.</summary>
        private static object Cell(object value)
        {
            if (value is EnumItem) return VoucherStore.EnumId((EnumItem)value);
            if (value is DTO) return ((dynamic)value).ID;
            return value is System.Enum ? (object)Convert.ToInt32(value) : value;
        }

        private static List<Tuple<string, Func<object[], object>>> DefaultColumns(object[] row)
        {
            var fields = new List<Tuple<string, Func<object[], object>>>();
            for (int level = 0; level < row.Length; level++)
            {
                int at = level;
                string owner = level == 0 ? row[0].GetType().Name : Regex.Replace(row[level].GetType().Name, "DTO$", string.Empty);
                foreach (PropertyInfo property in row[level].GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).GroupBy(p => p.Name).Select(g => g.First()))
                {
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    PropertyInfo p = property;
                    if (type == typeof(object))
                    {
                        // A dynamic field: a reference where the row's value is one.
                        object sample = Get(row[at], p.Name);
                        type = sample == null || sample is EnumItem ? type : sample.GetType();
                    }
                    if (type.IsPrimitive || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type.IsEnum || type == typeof(object) || type == typeof(EnumItem))
                    {
                        fields.Add(Tuple.Create<string, Func<object[], object>>(owner + "_" + p.Name, r => Scalar(Get(r[at], p.Name))));
                    }
                    else if (type.IsClass && !typeof(System.Collections.IEnumerable).IsAssignableFrom(type) && VoucherStore.Property(type, "Name") != null)
                    {
                        string prefix = level == 0 ? p.Name : owner + "_" + p.Name;
                        fields.Add(Tuple.Create<string, Func<object[], object>>(prefix + "_Code", r => Scalar(Get(Get(r[at], p.Name), "Code"))));
                        fields.Add(Tuple.Create<string, Func<object[], object>>(prefix + "_Name", r => Scalar(Get(Get(r[at], p.Name), "Name"))));
                    }
                }
            }
            return fields;
        }

        /// <summary>A field's value as a grid shows it: an enumeration item's name; no lists or objects.</summary>
        private static object Scalar(object value)
        {
            if (value is EnumItem) return ((EnumItem)value).Name;
            return value == null || value is string || value is DateTime || value.GetType().IsPrimitive || value is decimal || value is System.Enum ? value : null;
        }

        /// <summary>The object's field of the name: its property, else its dynamic field, else for id{Name} its reference's ID.</summary>
        internal static object Get(object o, string name)
        {
            if (o == null) return null;
            if (o is EnumItem && string.Equals(name, "Id", StringComparison.OrdinalIgnoreCase)) return VoucherStore.EnumId((EnumItem)o);
            PropertyInfo property = VoucherStore.Property(o.GetType(), name);
            if (property != null)
            {
                try { return property.GetValue(o, null); } catch (Exception) { return null; }
            }
            DTO dto = o as DTO;
            object value = dto == null ? null : dto.GetDynamicFieldValue(name);
            if (value == null && name.Length > 2 && name.StartsWith("id", StringComparison.OrdinalIgnoreCase))
            {
                object reference = VoucherStore.Property(o.GetType(), name.Substring(2)) == null ? null : Get(o, name.Substring(2));
                value = reference is DTO || reference is EnumItem ? Cell(reference) : null;
            }
            return value;
        }

        private static bool Names(object o, string name)
        {
            string type = o.GetType().Name;
            return string.Equals(type, name, StringComparison.OrdinalIgnoreCase) || string.Equals(Regex.Replace(type, "DTO$", string.Empty), name, StringComparison.OrdinalIgnoreCase);
        }

        private static bool Has(object o, string name)
        {
            return VoucherStore.Property(o.GetType(), name) != null || (o is DTO && ((DTO)o).GetDynamicFieldValue(name) != null)
                || (name.Length > 2 && name.StartsWith("id", StringComparison.OrdinalIgnoreCase) && VoucherStore.Property(o.GetType(), name.Substring(2)) != null);
        }

        private static object Resolve(object[] row, string[] path)
        {
            int i = 0;
            object current = row.FirstOrDefault(o => Names(o, path[0]) && path.Length > 1);
            if (current != null) i = 1;
            else current = row.FirstOrDefault(o => Has(o, path[0]));
            for (; current != null && i < path.Length; i++)
            {
                object next = Get(current, path[i]);
                if (next is IList && i < path.Length - 1)
                {
                    string[] rest = path.Skip(i + 1).ToArray();
                    var values = new AnyOf();
                    values.AddRange(((IList)next).Cast<object>().Select(line => Resolve(new[] { line }, rest)).SelectMany(v => v as AnyOf ?? new AnyOf { v }));
                    return values;
                }
                if (next == null)
                {
                    // A line's reference to its voucher: the voucher of the row.
                    next = row.FirstOrDefault(o => o != current && Names(o, path[i]));
                }
                current = next;
            }
            return current;
        }

        // The values of a path through a voucher's lines, one a line.
        private class AnyOf : List<object>
        {
        }

        /// <summary>A value as compared: a reference's ID, an enumeration item's Id, a flag as 1 or 0, a number as decimal.</summary>
        private static object Norm(object v)
        {
            v = Cell(v);
            if (v is bool) return (bool)v ? 1m : 0m;
            if (v is IConvertible && !(v is string) && !(v is DateTime) && !(v is char)) return Convert.ToDecimal(v, CultureInfo.InvariantCulture);
            return v;
        }

        private static int? Compare(object a, object b)
        {
            a = Norm(a);
            b = Norm(b);
            if (a == null || b == null) return null;
            decimal x, y;
            DateTime s, t;
            if ((a is decimal || b is decimal) && TryNumber(a, out x) && TryNumber(b, out y)) return x.CompareTo(y);
            if ((a is DateTime || b is DateTime) && TryDate(a, out s) && TryDate(b, out t)) return s.CompareTo(t);
            return string.Compare(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase);
        }

        private static bool TryNumber(object v, out decimal d)
        {
            if (v is decimal) { d = (decimal)v; return true; }
            return decimal.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        }

        private static bool TryDate(object v, out DateTime d)
        {
            if (v is DateTime) { d = (DateTime)v; return true; }
            return DateTime.TryParse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out d);
        }

        private static bool? Truth(object v)
        {
            return v == null ? (bool?)null : v is bool ? (bool)v : Norm(v) is decimal ? (decimal)Norm(v) != 0 : (bool?)null;
        }

        /// <summary>A recursive-descent parser of OQL expressions into functions of a row.</summary>
        private class Parser
        {
            private readonly List<string> tokens = new List<string>();
            private int at;

            public Parser(string text)
            {
                foreach (Match m in Regex.Matches(text ?? string.Empty, @"\s*(N?'(?:[^']|'')*'|\d+(?:\.\d+)?|(?:\[[^\]]*\]|[\p{L}_@#$][\p{L}\p{N}_$#]*)(?:\.(?:\[[^\]]*\]|[\p{L}_][\p{L}\p{N}_]*))*|<>|!=|<=|>=|[=<>+\-*/%(),])"))
                {
                    tokens.Add(m.Groups[1].Value);
                }
            }

            private string Peek(int ahead = 0)
            {
                return at + ahead < tokens.Count ? tokens[at + ahead] : null;
            }

            private bool Word(string word, int ahead = 0)
            {
                return string.Equals(Peek(ahead), word, StringComparison.OrdinalIgnoreCase);
            }

            private bool Take(string word)
            {
                if (!Word(word)) return false;
                at++;
                return true;
            }

            private void Expect(string word)
            {
                if (!Take(word)) throw new NotSupportedException("OQL: '" + word + "' expected at " + (Peek() ?? "the end"));
            }

            /// <summary>One expression, the whole text (a select list's field).</summary>
            public Func<object[], object> Whole()
            {
                Func<object[], object> e = Or();
                if (Peek() != null) throw new NotSupportedException("OQL: unexpected " + Peek());
                return e;
            }

            /// <summary>The where's condition (true where it is empty), up to its order by.</summary>
            public Func<object[], object> Condition()
            {
                if (Peek() == null || (Word("order") && Word("by", 1))) return r => true;
                return Or();
            }

            public IEnumerable<Tuple<Func<object[], object>, bool>> OrderBy()
            {
                var keys = new List<Tuple<Func<object[], object>, bool>>();
                if (Take("order"))
                {
                    Expect("by");
                    do
                    {
                        Func<object[], object> key = Additive();
                        bool descending = Take("desc");
                        if (!descending) Take("asc");
                        keys.Add(Tuple.Create(key, descending));
                    }
                    while (Take(","));
                }
                if (Peek() != null) throw new NotSupportedException("OQL: unexpected " + Peek());
                return keys;
            }

            private Func<object[], object> Or()
            {
                Func<object[], object> left = And();
                while (Take("or"))
                {
                    Func<object[], object> l = left, r = And();
                    left = row => { bool? a = Truth(l(row)); if (a == true) return true; bool? b = Truth(r(row)); return b == true ? true : a == null || b == null ? (object)null : false; };
                }
                return left;
            }

            private Func<object[], object> And()
            {
                Func<object[], object> left = Not();
                while (Take("and"))
                {
                    Func<object[], object> l = left, r = Not();
                    left = row => { bool? a = Truth(l(row)); if (a == false) return false; bool? b = Truth(r(row)); return b == false ? false : a == null || b == null ? (object)null : true; };
                }
                return left;
            }

            private Func<object[], object> Not()
            {
                if (Take("not"))
                {
                    Func<object[], object> e = Not();
                    return row => { bool? v = Truth(e(row)); return v == null ? null : (object)!v.Value; };
                }
                return Predicate();
            }

            // The comparison's result for the order of its two sides (null: either is null).
            private static bool? Test(string op, int? c)
            {
                if (c == null) return null;
                switch (op)
                {
                    case "=": return c == 0;
                    case "<": return c < 0;
                    case ">": return c > 0;
                    case "<=": return c <= 0;
                    case ">=": return c >= 0;
                    default: return c != 0;
                }
            }

            private Func<object[], object> Predicate()
            {
                Func<object[], object> left = Additive();
                string op = Peek();
                if (op == "=" || op == "<>" || op == "!=" || op == "<" || op == ">" || op == "<=" || op == ">=")
                {
                    at++;
                    Func<object[], object> right = Additive();
                    return row =>
                    {
                        object l = left(row), r = right(row);
                        AnyOf lines = l as AnyOf;
                        if (lines != null) return lines.Any(v => Test(op, Compare(v, r)) == true);
                        return Test(op, Compare(l, r));
                    };
                }
                if (Take("is"))
                {
                    bool not = Take("not");
                    Expect("null");
                    return row => (left(row) == null) != not;
                }
                bool negate = Take("not");
                if (Take("like"))
                {
                    Func<object[], object> pattern = Additive();
                    return row =>
                    {
                        object v = Norm(left(row)), p = pattern(row);
                        if (v == null || p == null) return null;
                        string regex = "^" + Regex.Escape(Convert.ToString(p, CultureInfo.InvariantCulture)).Replace("%", ".*").Replace("_", ".") + "$";
                        return Regex.IsMatch(Convert.ToString(v, CultureInfo.InvariantCulture), regex, RegexOptions.IgnoreCase | RegexOptions.Singleline) != negate;
                    };
                }
                if (Take("in"))
                {
                    Expect("(");
                    if (Word("select"))
                    {
                        // A sub-query is SQL on the database, where the vouchers are kept: its first column's values, read once.
                        var sql = new List<string>();
                        for (int depth = 0; Peek() != null && !(depth == 0 && Word(")")); at++)
                        {
                            depth += Word("(") ? 1 : Word(")") ? -1 : 0;
                            sql.Add(Peek());
                        }
                        Expect(")");
                        var found = new Lazy<List<object>>(() => Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(string.Join(" ", sql))
                            .Rows.Cast<DataRow>().Select(r => r[0]).Where(v => v != DBNull.Value).ToList());
                        return row =>
                        {
                            object v = left(row);
                            if (v == null) return null;
                            return found.Value.Any(i => Compare(v, i) == 0) != negate;
                        };
                    }
                    var items = new List<Func<object[], object>>();
                    if (!Word(")"))
                    {
                        do items.Add(Additive()); while (Take(","));
                    }
                    Expect(")");
                    return row =>
                    {
                        object v = left(row);
                        if (v == null) return null;
                        return items.Any(i => Compare(v, i(row)) == 0) != negate;
                    };
                }
                if (Take("between"))
                {
                    Func<object[], object> low = Additive();
                    Expect("and");
                    Func<object[], object> high = Additive();
                    return row =>
                    {
                        object v = left(row);
                        int? a = Compare(v, low(row)), b = Compare(v, high(row));
                        return a == null || b == null ? null : (object)((a >= 0 && b <= 0) != negate);
                    };
                }
                if (negate) throw new NotSupportedException("OQL: like, in or between expected after not");
                return left;
            }

            private Func<object[], object> Additive()
            {
                Func<object[], object> left = Multiplicative();
                while (Peek() == "+" || Peek() == "-")
                {
                    string op = tokens[at++];
                    Func<object[], object> l = left, r = Multiplicative();
                    left = row =>
                    {
                        object a = Norm(l(row)), b = Norm(r(row));
                        if (a == null || b == null) return null;
                        if (op == "+" && (a is string || b is string)) return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
                        decimal x, y;
                        if (!TryNumber(a, out x) || !TryNumber(b, out y)) return null;
                        return op == "+" ? x + y : x - y;
                    };
                }
                return left;
            }

            private Func<object[], object> Multiplicative()
            {
                Func<object[], object> left = Unary();
                while (Peek() == "*" || Peek() == "/" || Peek() == "%")
                {
                    string op = tokens[at++];
                    Func<object[], object> l = left, r = Unary();
                    left = row =>
                    {
                        decimal x, y;
                        object a = Norm(l(row)), b = Norm(r(row));
                        if (a == null || b == null || !TryNumber(a, out x) || !TryNumber(b, out y) || (op != "*" && y == 0)) return null;
                        return op == "*" ? x * y : op == "/" ? x / y : x % y;
                    };
                }
                return left;
            }

            private Func<object[], object> Unary()
            {
                if (Take("-"))
                {
                    Func<object[], object> e = Unary();
                    return row => { decimal x; object v = Norm(e(row)); return v != null && TryNumber(v, out x) ? (object)(-x) : null; };
                }
                return Primary();
            }

            private Func<object[], object> Primary()
            {
                string token = Peek();
                if (token == null) throw new NotSupportedException("OQL: unexpected end");
                at++;
                if (token == "(")
                {
                    if (Word("select")) throw new NotSupportedException("OQL: no sub-queries here");
                    Func<object[], object> e = Or();
                    Expect(")");
                    return e;
                }
                if (token.StartsWith("'") || token.StartsWith("N'"))
                {
                    string text = token.Substring(token.IndexOf('\'') + 1, token.Length - token.IndexOf('\'') - 2).Replace("''", "'");
                    return row => text;
                }
                if (char.IsDigit(token[0]))
                {
                    decimal number = decimal.Parse(token, CultureInfo.InvariantCulture);
                    return row => number;
                }
                if (string.Equals(token, "null", StringComparison.OrdinalIgnoreCase)) return row => null;
                if (Word("("))
                {
                    at++;
                    var args = new List<Func<object[], object>>();
                    if (!Word(")"))
                    {
                        do args.Add(Or()); while (Take(","));
                    }
                    Expect(")");
                    return Function(token.ToLowerInvariant(), args);
                }
                if (!Regex.IsMatch(token, @"^[\[\p{L}_@#$]")) throw new NotSupportedException("OQL: unexpected " + token);
                string[] path = token.Replace("[", string.Empty).Replace("]", string.Empty).Split('.');
                return row => Resolve(row, path);
            }

            private static Func<object[], object> Function(string name, List<Func<object[], object>> args)
            {
                switch (name)
                {
                    case "isnull":
                    case "coalesce":
                        return row => args.Select(a => a(row)).FirstOrDefault(v => v != null);
                    case "abs":
                        return row => { decimal x; object v = Norm(args[0](row)); return v != null && TryNumber(v, out x) ? (object)System.Math.Abs(x) : null; };
                    case "upper":
                        return row => { object v = args[0](row); return v == null ? null : Convert.ToString(Norm(v), CultureInfo.InvariantCulture).ToUpperInvariant(); };
                    case "lower":
                        return row => { object v = args[0](row); return v == null ? null : Convert.ToString(Norm(v), CultureInfo.InvariantCulture).ToLowerInvariant(); };
                    default:
                        throw new NotSupportedException("OQL: no function " + name + " here");
                }
            }
        }
    }
}
