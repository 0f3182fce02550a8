// Stand-in for the platform's object-relational mapping of vouchers (what NewDTOPersister saves to the account's database):
// a DTO of Ufida.T.{M}.DTO named {X}DTO is kept in the table {M}_{X} where db/schema.sql has one (an {X} that begins with
// an acronym in {M}_{acronym}_{rest}, as MRPSuggestion in MP_MRP_Suggestion), its lines
// ({X}Details) in {M}_{X}_b with the link column id{X}DTO. A head row holds the voucher's whole DTO graph (column dto,
// JSON) and each column that the table has from the property of its name (a reference as id{Name}: its ID; an
// enumeration item: its Id), else from its dynamic field of that name; a line row its columns. Reading takes the graph,
// then each column's current value where it differs from the graph's, so a change that the given SQL makes to the tables
// shows. New IDs come from voucher_id_seq.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Npgsql;

namespace Ufida.T.EAP.Domains
{
    public static class VoucherStore
    {
        private class Mapping
        {
            public string Head;
            public Dictionary<string, string> HeadColumns;
            public string Detail;
            public Dictionary<string, string> DetailColumns;
            public string Link;
            public PropertyInfo Lines;
        }

        private static readonly ConcurrentDictionary<Type, Mapping> mappings = new ConcurrentDictionary<Type, Mapping>();

        private static NpgsqlConnection Open()
        {
            var connection = new NpgsqlConnection(Ufida.T.EAP.Dal.DBSessionFactory.ConnectionString);
            connection.Open();
            return connection;
        }

        /// <summary>The columns of the table (lower-case name to data type); none where there is no such table.</summary>
        private static Dictionary<string, string> Columns(string table)
        {
            var columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using (NpgsqlConnection connection = Open())
            using (var command = new NpgsqlCommand("select column_name, data_type from information_schema.columns where lower(table_name) = lower(@t) and table_schema = current_schema()", connection))
            {
                command.Parameters.AddWithValue("t", table);
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns[reader.GetString(0)] = reader.GetString(1);
                    }
                }
            }
            return columns;
        }

        private static Mapping Map(Type type)
        {
            return mappings.GetOrAdd(type, t =>
            {
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(t.Namespace ?? string.Empty, @"^Ufida\.T\.(\w+)\.DTO$");
                if (!m.Success || !t.Name.EndsWith("DTO") || !t.IsClass)
                {
                    return null;
                }
                string name = t.Name.Substring(0, t.Name.Length - 3);
                var map = new Mapping { Head = m.Groups[1].Value + "_" + name };
                map.HeadColumns = Columns(map.Head);
                System.Text.RegularExpressions.Match acronym = System.Text.RegularExpressions.Regex.Match(name, "^([A-Z]+)([A-Z][a-z].*)$");
                if (map.HeadColumns.Count == 0 && acronym.Success)
                {
                    // A name that begins with an acronym (MRPSuggestion): the table of the given SQL (MP_MRP_Suggestion).
                    map.Head = m.Groups[1].Value + "_" + acronym.Groups[1].Value + "_" + acronym.Groups[2].Value;
                    map.HeadColumns = Columns(map.Head);
                }
                if (!map.HeadColumns.ContainsKey("dto"))
                {
                    return null;
                }
                map.Lines = t.GetProperty(name + "Details");
                if (map.Lines != null)
                {
                    map.Detail = map.Head + "_b";
                    map.DetailColumns = Columns(map.Detail);
                    map.Link = map.DetailColumns.Keys.FirstOrDefault(c => string.Equals(c, "id" + t.Name, StringComparison.OrdinalIgnoreCase));
                }
                return map;
            });
        }

        /// <summary>Whether DTOs of the type are kept in the database.</summary>
        public static bool Keeps(Type type)
        {
            return Map(type) != null;
        }

        /// <summary>A new ID, unique in the database.</summary>
        public static int NewId()
        {
            using (NpgsqlConnection connection = Open())
            using (var command = new NpgsqlCommand("select nextval('voucher_id_seq')", connection))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>Saves the voucher in place of the saved one of its ID; it, its lines and their lists get an ID where they have none.</summary>
        public static void Save(object dto)
        {
            Mapping map = Map(dto.GetType());
            GiveIds(dto, 0);
            object id = NewDTOPersister.GetValue(dto, "ID");
            string json = JsonConvert.SerializeObject(dto, dto.GetType(), Settings);
            using (NpgsqlConnection connection = Open())
            using (NpgsqlTransaction transaction = connection.BeginTransaction())
            {
                Upsert(connection, map.Head, map.HeadColumns, dto, new Dictionary<string, object> { { "dto", json } });
                var kept = new List<long>();
                foreach (object line in LinesOf(map, dto))
                {
                    Upsert(connection, map.Detail, map.DetailColumns, line, new Dictionary<string, object> { { map.Link, ToColumn(id, "bigint") } });
                    kept.Add(Convert.ToInt64(ToColumn(Read(line, "ID"), "bigint")));
                }
                if (map.Link != null)
                {
                    // The lines that the voucher no longer holds.
                    using (var command = new NpgsqlCommand("delete from " + map.Detail + " where " + map.Link + " = @id and not (id = any(@kept))", connection))
                    {
                        command.Parameters.AddWithValue("id", ToColumn(id, "bigint"));
                        command.Parameters.AddWithValue("kept", kept.ToArray());
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>Saves a changed line of a kept voucher into its saved voucher (the voucher's other lines as saved);
        /// false where the DTO is no such line.</summary>
        public static bool SaveLine(object line)
        {
            object id = Read(line, "ID");
            foreach (Type head in Holders(line.GetType()).Where(h => LineType(h) == line.GetType()))
            {
                Mapping map = Map(head);
                object key = ToColumn(id, "bigint");
                DataTable link = key is DBNull ? null : Query("select " + map.Link + " from " + map.Detail + " where id = @id", key);
                object voucher = link == null || link.Rows.Count == 0 ? null : Find(head, link.Rows[0][0]);
                IList lines = voucher == null ? null : map.Lines.GetValue(voucher, null) as IList;
                if (lines == null)
                {
                    continue;
                }
                int at = lines.Cast<object>().ToList().FindIndex(l => l != null && Convert.ToString(Read(l, "ID")) == Convert.ToString(id));
                lines[at] = line;
                Save(voucher);
                return true;
            }
            return false;
        }

        /// <summary>Removes the voucher of the ID with its lines.</summary>
        public static void Delete(Type type, object id)
        {
            using (NpgsqlConnection connection = Open())
            {
                Delete(connection, Map(type), id);
            }
        }

        private static void Delete(NpgsqlConnection connection, Mapping map, object id)
        {
            object key = ToColumn(id, "bigint");
            string sql = (map.Link != null ? "delete from " + map.Detail + " where " + map.Link + " = @id; " : string.Empty) + "delete from " + map.Head + " where id = @id";
            using (var command = new NpgsqlCommand(sql, connection))
            {
                command.Parameters.AddWithValue("id", key);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>Writes the row of the DTO: the given values and each column that a field of the DTO holds (a column that
        /// none holds keeps what the SQL gave it).</summary>
        private static void Upsert(NpgsqlConnection connection, string table, Dictionary<string, string> columns, object dto, Dictionary<string, object> given)
        {
            var names = new List<string>();
            using (var command = new NpgsqlCommand())
            {
                command.Connection = connection;
                foreach (KeyValuePair<string, string> column in columns)
                {
                    object value;
                    if (!given.TryGetValue(column.Key, out value))
                    {
                        if (column.Key == "dto" || !HasSource(dto, column.Key))
                        {
                            continue;
                        }
                        value = ToColumn(ValueFor(dto, column.Key), column.Value);
                    }
                    names.Add(column.Key);
                    command.Parameters.AddWithValue("p" + names.Count, value ?? DBNull.Value);
                }
                command.CommandText = "insert into " + table + " (" + string.Join(", ", names) + ") values (" + string.Join(", ", names.Select((n, i) => "@p" + (i + 1)))
                    + ") on conflict (id) do update set " + string.Join(", ", names.Where(n => n != "id").Select(n => n + " = excluded." + n));
                command.ExecuteNonQuery();
            }
        }

        private static bool HasSource(object dto, string column)
        {
            return HasProperty(dto, column) || (column.StartsWith("id", StringComparison.OrdinalIgnoreCase) && column.Length > 2 && HasProperty(dto, column.Substring(2)))
                || (dto is DTO && ((DTO)dto).GetDynamicFieldValue(column) != null);
        }

        /// <summary>The DTO's value for the column: its property of that name, else for id{Name} the ID of its reference {Name},
        /// else its dynamic field of that name (IsPriceTrace).</summary>
        private static object ValueFor(object dto, string column)
        {
            if (HasProperty(dto, column))
            {
                return Read(dto, column);
            }
            if (column.StartsWith("id", StringComparison.OrdinalIgnoreCase) && HasProperty(dto, column.Substring(2)))
            {
                object reference = Read(dto, column.Substring(2));
                return reference == null || reference is string || reference.GetType().IsValueType ? null : reference is EnumItem ? reference : Read(reference, "ID");
            }
            return dto is DTO ? ((DTO)dto).GetDynamicFieldValue(column) : null;
        }

        private static bool HasProperty(object dto, string name)
        {
            return Property(dto.GetType(), name) != null;
        }

        private static object Read(object dto, string name)
        {
            try
            {
                return NewDTOPersister.GetValue(dto, name);
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal static PropertyInfo Property(Type type, string name)
        {
            // The most derived property of the name: a DTO may hide its base's.
            return type.GetProperties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.GetIndexParameters().Length == 0);
        }

        /// <summary>The value as the column of the data type holds it: an enumeration item's Id, a DTO's ID, a flag as 1 or 0;
        /// null where it doesn't convert.</summary>
        private static object ToColumn(object value, string dataType)
        {
            if (value is EnumItem)
            {
                value = EnumId((EnumItem)value);
            }
            else if (value is DTO)
            {
                value = ((dynamic)value).ID;
            }
            if (value == null || value is DBNull)
            {
                return DBNull.Value;
            }
            if (value is System.Enum)
            {
                value = Convert.ToInt32(value);
            }
            try
            {
                switch (dataType)
                {
                    case "bigint":
                        return value is bool ? ((bool)value ? 1L : 0L) : Convert.ToInt64(Number(value));
                    case "integer":
                    case "smallint":
                        return value is bool ? ((bool)value ? 1 : 0) : Convert.ToInt32(Number(value));
                    case "numeric":
                        return value is bool ? ((bool)value ? 1m : 0m) : Normal(Convert.ToDecimal(Number(value)));
                    case "boolean":
                        return Convert.ToBoolean(value);
                    case "timestamp without time zone":
                    case "date":
                        return value is DateTime ? value : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                    default:
                        return value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception)
            {
                return DBNull.Value;
            }
        }

        /// <summary>The Id of the enumeration service's item of the item's enumeration and code (the Id that the tables and
        /// the given SQL hold: VoucherState 01 is 189), whichever item of them the DTO holds.</summary>
        internal static string EnumId(EnumItem item)
        {
            return string.IsNullOrEmpty(item.EnumId) || item.Code == null ? item.Id
                : Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().GetEnumItembyCode(item.EnumId, item.Code).Id;
        }

        private static object Number(object value)
        {
            return value is string ? decimal.Parse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture) : value;
        }

        /// <summary>The decimal without trailing zeros (2.00000000 is 2).</summary>
        private static decimal Normal(decimal value)
        {
            return value / 1.000000000000000000000000000000000m;
        }

        /// <summary>Gives the DTO, and the DTOs in its lists (and theirs), a new ID where they have none.</summary>
        private static void GiveIds(object dto, int depth)
        {
            if (string.IsNullOrEmpty(Convert.ToString(Read(dto, "ID"))))
            {
                NewDTOPersister.SetValue(dto, "ID", NewId());
            }
            if (depth > 3)
            {
                return;
            }
            foreach (PropertyInfo property in dto.GetType().GetProperties())
            {
                Type item = ItemType(property.PropertyType);
                if (item == null || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                foreach (object line in (IEnumerable)Read(dto, property.Name) ?? new object[0])
                {
                    if (line != null)
                    {
                        GiveIds(line, depth + 1);
                    }
                }
            }
        }

        /// <summary>The DTO type of a list type's items, or null.</summary>
        internal static Type ItemType(Type listType)
        {
            if (!listType.IsGenericType || !typeof(IEnumerable).IsAssignableFrom(listType))
            {
                return null;
            }
            Type item = listType.GetGenericArguments()[0];
            return listType.GetGenericArguments().Length == 1 && typeof(DTO).IsAssignableFrom(item) ? item : null;
        }

        private static IEnumerable<object> LinesOf(Mapping map, object dto)
        {
            if (map.Link == null)
            {
                return new object[0];
            }
            return ((IEnumerable)map.Lines.GetValue(dto, null) ?? new object[0]).Cast<object>().Where(line => line != null);
        }

        /// <summary>The codes of the kept vouchers of the type that start with the prefix; none where the type isn't kept.</summary>
        public static List<string> Codes(Type type, string prefix)
        {
            Mapping map = Map(type);
            var codes = new List<string>();
            if (map == null || !map.HeadColumns.ContainsKey("code"))
            {
                return codes;
            }
            using (NpgsqlConnection connection = Open())
            using (var command = new NpgsqlCommand("select code from " + map.Head + " where starts_with(code, @p)", connection))
            {
                command.Parameters.AddWithValue("p", prefix);
                using (NpgsqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        codes.Add(reader.GetString(0));
                    }
                }
            }
            return codes;
        }

        /// <summary>The type of the voucher type's lines, or null.</summary>
        public static Type LineType(Type type)
        {
            Mapping map = Map(type);
            return map == null || map.Lines == null ? null : ItemType(map.Lines.PropertyType);
        }

        private static readonly ConcurrentDictionary<Type, Type[]> holders = new ConcurrentDictionary<Type, Type[]>();

        /// <summary>The rows that OQL runs over for the DTO type: each kept voucher of it, or each DTO of it in the lists of
        /// the kept vouchers (a line, a line's material), with the DTOs that hold it, nearest first; null where it is neither.</summary>
        public static List<object[]> Rows(Type type)
        {
            if (Keeps(type))
            {
                return All(type).Select(v => new[] { v }).ToList();
            }
            Type[] heads = Holders(type);
            if (heads.Length == 0)
            {
                return null;
            }
            var rows = new List<object[]>();
            foreach (Type head in heads)
            {
                foreach (object voucher in All(head))
                {
                    Collect(voucher, type, new List<object> { voucher }, rows, 0);
                }
            }
            return rows;
        }

        /// <summary>The kept voucher types whose DTOs may hold DTOs of the type in their lists (named as its start).</summary>
        private static Type[] Holders(Type type)
        {
            return holders.GetOrAdd(type, t => typeof(DTO).IsAssignableFrom(t) ? t.Assembly.GetTypes()
                .Where(h => h.Namespace == t.Namespace && h != t && h.Name.EndsWith("DTO") && t.Name.StartsWith(h.Name.Substring(0, h.Name.Length - 3)) && Keeps(h)).ToArray() : new Type[0]);
        }

        private static void Collect(object holder, Type type, List<object> chain, List<object[]> rows, int depth)
        {
            foreach (PropertyInfo property in holder.GetType().GetProperties())
            {
                if (ItemType(property.PropertyType) == null || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                foreach (object item in (IEnumerable)Read(holder, property.Name) ?? new object[0])
                {
                    if (item == null)
                    {
                        continue;
                    }
                    var next = new List<object> { item };
                    next.AddRange(chain);
                    if (type.IsInstanceOfType(item))
                    {
                        rows.Add(next.ToArray());
                    }
                    else if (depth < 3)
                    {
                        Collect(item, type, next, rows, depth + 1);
                    }
                }
            }
        }

        /// <summary>The rows of an archive's DTO type (Ufida.T.{M}.DTO.{X}DTO of a table {M}_{X} that keeps no DTO graph:
        /// AA_Inventory), each row a new DTO of its ID and columns; null where there is no such table.</summary>
        public static List<object[]> ArchiveRows(Type type)
        {
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(type.Namespace ?? string.Empty, @"^Ufida\.T\.(\w+)\.DTO$");
            if (!m.Success || !type.Name.EndsWith("DTO") || type.GetConstructor(Type.EmptyTypes) == null)
            {
                return null;
            }
            string table = m.Groups[1].Value + "_" + type.Name.Substring(0, type.Name.Length - 3);
            Dictionary<string, string> columns = Columns(table);
            if (!columns.ContainsKey("id") || columns.ContainsKey("dto"))
            {
                return null;
            }
            var rows = new List<object[]>();
            foreach (DataRow row in Query("select * from " + table + " order by id", null).Rows)
            {
                object dto = Activator.CreateInstance(type);
                NewDTOPersister.SetValue(dto, "ID", row["id"]);
                Overlay(dto, row, columns, null);
                rows.Add(new[] { dto });
            }
            return rows;
        }

        /// <summary>The saved voucher of the type and ID, or null.</summary>
        public static object Find(Type type, object id)
        {
            object key = ToColumn(id, "bigint");
            if (key is DBNull)
            {
                return null;
            }
            return Load(type, " where id = @id", key).FirstOrDefault();
        }

        /// <summary>The saved vouchers of the type whose head rows meet the condition (" where ..." over the head table's
        /// columns), by ID.</summary>
        public static List<object> Select(Type type, string where)
        {
            return Load(type, where, null);
        }

        /// <summary>Every saved voucher of the type, by ID.</summary>
        public static List<object> All(Type type)
        {
            return Load(type, string.Empty, null);
        }

        private static List<object> Load(Type type, string where, object key)
        {
            Mapping map = Map(type);
            DataTable heads = Query("select * from " + map.Head + where + " order by id", key);
            DataTable lines = map.Link == null ? null
                : Query("select * from " + map.Detail + (key == null ? string.Empty : " where " + map.Link + " = @id") + " order by id", key);
            var found = new List<object>();
            foreach (DataRow row in heads.Rows)
            {
                object dto = row["dto"] is string ? JsonConvert.DeserializeObject((string)row["dto"], type, Settings) : Activator.CreateInstance(type);
                Overlay(dto, row, map.HeadColumns, null);
                if (lines != null)
                {
                    OverlayLines(map, dto, lines.Select(map.Link + " = " + Convert.ToInt64(row["id"])));
                }
                // As read, the voucher and its lines are saved ones: unchanged.
                foreach (object read in new[] { dto }.Concat(((map.Lines == null ? null : map.Lines.GetValue(dto, null)) as IEnumerable ?? new object[0]).Cast<object>()))
                {
                    NewDTOPersister.SetValue(read, "Status", DTOStatus.Unchanged);
                }
                found.Add(dto);
            }
            return found;
        }

        private static DataTable Query(string sql, object key)
        {
            using (NpgsqlConnection connection = Open())
            using (var command = new NpgsqlCommand(sql, connection))
            using (var adapter = new NpgsqlDataAdapter(command))
            {
                if (key != null)
                {
                    command.Parameters.AddWithValue("id", key);
                }
                var table = new DataTable();
                adapter.Fill(table);
                return table;
            }
        }

        /// <summary>The voucher's lines as their rows stand: a line of no row is gone, a row of no line is added.</summary>
        private static void OverlayLines(Mapping map, object dto, DataRow[] rows)
        {
            IList lines = map.Lines.GetValue(dto, null) as IList;
            Type itemType = ItemType(map.Lines.PropertyType);
            if (lines == null)
            {
                if (!map.Lines.CanWrite || itemType == null)
                {
                    return;
                }
                lines = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(itemType));
                map.Lines.SetValue(dto, lines, null);
            }
            var kept = new HashSet<object>();
            foreach (DataRow row in rows)
            {
                object line = lines.Cast<object>().FirstOrDefault(l => l != null && Convert.ToString(Read(l, "ID")) == Convert.ToString(row["id"]));
                if (line == null)
                {
                    line = Activator.CreateInstance(itemType);
                    long id = Convert.ToInt64(row["id"]);
                    NewDTOPersister.SetValue(line, "ID", id <= int.MaxValue && id >= int.MinValue ? (object)(int)id : id);
                    lines.Add(line);
                }
                Overlay(line, row, map.DetailColumns, null);
                PropertyInfo voucher = Property(itemType, dto.GetType().Name.Substring(0, dto.GetType().Name.Length - 3));
                if (voucher != null && voucher.CanWrite && voucher.PropertyType.IsInstanceOfType(dto) && voucher.GetValue(line, null) == null)
                {
                    voucher.SetValue(line, dto, null);
                }
                kept.Add(line);
            }
            foreach (object line in lines.Cast<object>().Where(l => !kept.Contains(l)).ToList())
            {
                lines.Remove(line);
            }
        }

        /// <summary>Sets each property of a column's name to the column's value where it differs from the property's.</summary>
        private static void Overlay(object dto, DataRow row, Dictionary<string, string> columns, string link)
        {
            foreach (KeyValuePair<string, string> column in columns)
            {
                if (column.Key == "dto" || column.Key == "id" || column.Key == link || !row.Table.Columns.Contains(column.Key))
                {
                    continue;
                }
                PropertyInfo property = Property(dto.GetType(), column.Key);
                if (property == null || !property.CanWrite)
                {
                    continue;
                }
                object current = Read(dto, column.Key);
                object value = row[column.Key];
                if (Same(ToColumn(current, column.Value), value))
                {
                    continue;
                }
                try
                {
                    object converted;
                    if (FromColumn(value, property.PropertyType, current, out converted))
                    {
                        property.SetValue(dto, converted, null);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        private static bool Same(object a, object b)
        {
            if (a is DBNull || b is DBNull)
            {
                return a is DBNull && b is DBNull;
            }
            if (a is IConvertible && b is IConvertible && !(a is string) && !(b is string) && !(a is DateTime) && !(b is DateTime) && !(a is bool) && !(b is bool))
            {
                return Convert.ToDecimal(a) == Convert.ToDecimal(b);
            }
            return Equals(a, b);
        }

        private static bool FromColumn(object value, Type propertyType, object current, out object converted)
        {
            converted = null;
            Type target = Nullable.GetUnderlyingType(propertyType) ?? propertyType;
            if (value is DBNull)
            {
                return !propertyType.IsValueType || Nullable.GetUnderlyingType(propertyType) != null;
            }
            if (value is decimal)
            {
                value = Normal((decimal)value);
            }
            if (current is EnumItem || target == typeof(EnumItem))
            {
                converted = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>().getEnumItem(value);
                return converted != null;
            }
            if (target == typeof(object))
            {
                target = current != null ? current.GetType() : value.GetType();
            }
            if (typeof(DTO).IsAssignableFrom(target))
            {
                return false;
            }
            if (target == typeof(bool))
            {
                converted = value is bool ? value : Convert.ToInt64(value) != 0;
            }
            else if (target.IsEnum)
            {
                converted = System.Enum.ToObject(target, Convert.ToInt32(value));
            }
            else
            {
                converted = Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            return true;
        }

        /// <summary>How the DTO graph is written: each object once (later as a reference), a value of a property typed object
        /// (dynamic) with its type, an enumeration item with its enumeration and code, the DTO's dynamic fields with it but
        /// those that a call sets for itself (a name that begins with "__": the saved voucher "__old_dto__", "__NotClone").</summary>
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new GraphResolver(),
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            TypeNameHandling = TypeNameHandling.Auto,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            FloatParseHandling = FloatParseHandling.Decimal,
            NullValueHandling = NullValueHandling.Ignore,
            Error = (sender, e) => e.ErrorContext.Handled = true,
        };

        private class GraphResolver : DefaultContractResolver
        {
            private static readonly JsonConverter Typed = new TypedValueConverter();

            protected override JsonContract CreateContract(Type objectType)
            {
                JsonContract contract = base.CreateContract(objectType);
                if (objectType == typeof(EnumItem))
                {
                    contract.Converter = new EnumItemConverter();
                }
                return contract;
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                // A line's reference to its voucher is left out: the voucher holds the line.
                IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization)
                    .Where(p => p.Writable && !Unkept(p.PropertyType) && !(typeof(DTO).IsAssignableFrom(p.PropertyType) && LineType(p.PropertyType) != null && LineType(p.PropertyType).IsAssignableFrom(type))).ToList();
                FieldInfo dynamicFields = typeof(DTO).GetField("dynamicFields", BindingFlags.Instance | BindingFlags.NonPublic);
                if (typeof(DTO).IsAssignableFrom(type) && dynamicFields != null)
                {
                    JsonProperty fields = base.CreateProperty(dynamicFields, memberSerialization);
                    fields.PropertyName = "DynamicFields__";
                    fields.Readable = fields.Writable = true;
                    fields.ObjectCreationHandling = ObjectCreationHandling.Reuse;
                    fields.Converter = new KeptFieldsConverter();
                    properties.Add(fields);
                }
                return properties;
            }

            private static bool Unkept(Type type)
            {
                return typeof(Delegate).IsAssignableFrom(type) || typeof(Type).IsAssignableFrom(type) || typeof(System.IO.Stream).IsAssignableFrom(type)
                    || typeof(MemberInfo).IsAssignableFrom(type) || type == typeof(IntPtr);
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (property.PropertyType == typeof(object))
                {
                    property.Converter = Typed;
                }
                return property;
            }

            protected override JsonArrayContract CreateArrayContract(Type objectType)
            {
                JsonArrayContract contract = base.CreateArrayContract(objectType);
                if (contract.CollectionItemType == typeof(object))
                {
                    contract.ItemConverter = Typed;
                }
                return contract;
            }

            protected override JsonDictionaryContract CreateDictionaryContract(Type objectType)
            {
                JsonDictionaryContract contract = base.CreateDictionaryContract(objectType);
                if (contract.DictionaryValueType == typeof(object))
                {
                    contract.ItemConverter = Typed;
                }
                return contract;
            }
        }

        /// <summary>A DTO's dynamic fields as kept: none whose name begins with "__"; read into the DTO's own.</summary>
        private class KeptFieldsConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(IDictionary<string, object>).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                serializer.Serialize(writer, ((IDictionary<string, object>)value).Where(f => !f.Key.StartsWith("__")).ToDictionary(f => f.Key, f => f.Value));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                serializer.Populate(reader, existingValue);
                return existingValue;
            }
        }

        /// <summary>A value with its type: {"$t": type, "v": value}; one written before, its reference ({"$ref": id}).</summary>
        private class TypedValueConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(object);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Type type = value.GetType();
                writer.WriteStartObject();
                writer.WritePropertyName("t");
                writer.WriteValue(type.Assembly == typeof(object).Assembly ? type.FullName : type.FullName + ", " + type.Assembly.GetName().Name);
                writer.WritePropertyName("v");
                serializer.Serialize(writer, value);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                if (reader.TokenType != JsonToken.StartObject)
                {
                    return serializer.Deserialize(reader);
                }
                Type type = null;
                object value = null;
                while (reader.Read() && reader.TokenType == JsonToken.PropertyName)
                {
                    string name = (string)reader.Value;
                    reader.Read();
                    if (name == "t")
                    {
                        type = Type.GetType((string)reader.Value);
                    }
                    else if (name == "$ref")
                    {
                        value = serializer.ReferenceResolver.ResolveReference(serializer, (string)reader.Value);
                    }
                    else if (type != null)
                    {
                        value = serializer.Deserialize(reader, type);
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                return value;
            }
        }

        /// <summary>An enumeration item as its enumeration and code, read back as this program's item of them.</summary>
        private class EnumItemConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(EnumItem);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                EnumItem item = (EnumItem)value;
                writer.WriteStartObject();
                writer.WritePropertyName("EnumId");
                writer.WriteValue(item.EnumId);
                writer.WritePropertyName("Code");
                writer.WriteValue(item.Code);
                writer.WritePropertyName("Id");
                writer.WriteValue(item.Id);
                writer.WritePropertyName("Name");
                writer.WriteValue(item.Name);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                Newtonsoft.Json.Linq.JObject o = Newtonsoft.Json.Linq.JObject.Load(reader);
                string enumId = (string)o["EnumId"];
                string code = (string)o["Code"];
                long number;
                // A numeric Id is the one that the enumeration service of the writing process handed out: this
                // process's item of the enumeration and code stands for it, as the service's item that ships does for
                // another Id (SCMEnum's own, the same in each process, where none ships).
                var enums = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>();
                if (!string.IsNullOrEmpty(enumId) && code != null && long.TryParse((string)o["Id"], out number))
                {
                    return enums.GetEnumItembyCode(enumId, code);
                }
                EnumItem shipped = string.IsNullOrEmpty(enumId) || code == null || !(enums is Ufida.T.EAP.Interface.EnumService) ? null : ((Ufida.T.EAP.Interface.EnumService)enums).Shipped(enumId, code);
                if (shipped != null)
                {
                    return shipped;
                }
                return new EnumItem { Id = (string)o["Id"], Code = code, Name = (string)o["Name"], EnumId = enumId };
            }
        }
    }
}
