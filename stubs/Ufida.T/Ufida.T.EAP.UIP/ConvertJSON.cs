// Stand-in for Ufida.T.EAP.UIP.ConvertJSON, which no part holds: written from its callers. It turns the grid that a
// designer page posts (an AjaxPro JavaScriptObject) into a DataTable. The posted shape is
//   {"Columns": ["ID", "Name", ...], "Rows": [{"ID": 1, "Name": "a", "Status": 2, ...}, ...]}
// "Columns" may be left out (then the rows' members, in the order first met, are the columns); a row may also be an
// array of values in the order of "Columns". A member that the caller excludes (a row's Status or EditState) is not read.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using AjaxPro;

namespace Ufida.T.EAP.UIP
{
    public class ConvertJSON
    {
        /// <summary>The posted rows in the caller's table's columns (a new table of its schema); a member that the table
        /// has no column for is not read, nor one that the caller names in noNeedUpdateValueColumnNames.</summary>
        public static DataTable ConvertJSONObjectToDataTable(DataTable jsonDataTable, global::AjaxPro.JavaScriptObject dtAjax, List<string> noNeedUpdateValueColumnNames)
        {
            DataTable table = jsonDataTable.Clone();
            var skipped = new HashSet<string>(noNeedUpdateValueColumnNames ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
            List<string> names = ColumnNames(dtAjax) ?? table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList();
            foreach (object posted in Rows(dtAjax))
            {
                DataRow row = table.NewRow();
                foreach (KeyValuePair<string, object> member in Members(posted, names))
                {
                    if (table.Columns.Contains(member.Key) && !skipped.Contains(member.Key))
                    {
                        DataColumn column = table.Columns[member.Key];
                        row[column] = ToColumnType(member.Value, column.DataType);
                    }
                }
                table.Rows.Add(row);
            }
            return table;
        }

        public static DataTable ConvertJSONObjectToDataTable(global::AjaxPro.JavaScriptObject dtAjax)
        {
            return ConvertJSONObjectToDataTable(dtAjax, null);
        }

        /// <summary>The posted rows in a table of the posted columns (as posted values: text, bool, number), less the
        /// excluded members; a member missing from a row is DBNull.</summary>
        public static DataTable ConvertJSONObjectToDataTable(global::AjaxPro.JavaScriptObject dtAjax, List<string> excludeProps)
        {
            var excluded = new HashSet<string>(excludeProps ?? new List<string>(), StringComparer.OrdinalIgnoreCase);
            List<string> names = ColumnNames(dtAjax);
            var table = new DataTable();
            foreach (string name in names ?? new List<string>())
            {
                if (!excluded.Contains(name) && !table.Columns.Contains(name))
                {
                    table.Columns.Add(name, typeof(object));
                }
            }
            foreach (object posted in Rows(dtAjax))
            {
                var values = Members(posted, names).Where(m => !excluded.Contains(m.Key)).ToList();
                foreach (KeyValuePair<string, object> member in values.Where(m => !table.Columns.Contains(m.Key)))
                {
                    table.Columns.Add(member.Key, typeof(object));
                }
                DataRow row = table.NewRow();
                foreach (KeyValuePair<string, object> member in values)
                {
                    row[member.Key] = member.Value ?? DBNull.Value;
                }
                table.Rows.Add(row);
            }
            return table;
        }

        private static object Member(JavaScriptObject dtAjax, string name)
        {
            object value;
            return dtAjax != null && dtAjax.TryGetValue(name, out value) ? value : null;
        }

        private static List<string> ColumnNames(JavaScriptObject dtAjax)
        {
            var columns = Member(dtAjax, "Columns") as object[];
            return columns == null ? null : columns.Select(c => c is JavaScriptObject ? Convert.ToString(Member((JavaScriptObject)c, "Name")) : Convert.ToString(c)).ToList();
        }

        private static object[] Rows(JavaScriptObject dtAjax)
        {
            return Member(dtAjax, "Rows") as object[] ?? new object[0];
        }

        /// <summary>A posted row's values by column: an object's members, or an array's values by the columns' order.</summary>
        private static IEnumerable<KeyValuePair<string, object>> Members(object posted, List<string> names)
        {
            if (posted is JavaScriptObject)
            {
                return (JavaScriptObject)posted;
            }
            var values = posted as object[] ?? new object[0];
            return values.Take(names == null ? 0 : names.Count).Select((v, i) => new KeyValuePair<string, object>(names[i], v));
        }

        /// <summary>A posted value in the column's type: null, or an empty text in a column not of text, is DBNull.</summary>
        private static object ToColumnType(object value, Type type)
        {
            if (value == null || (value is string && (string)value == string.Empty && type != typeof(string)))
            {
                return DBNull.Value;
            }
            if (type == typeof(object) || type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type == typeof(Guid))
            {
                return new Guid(value.ToString());
            }
            if (type == typeof(bool) && value is string)
            {
                string text = ((string)value).Trim();
                return text == "1" || (text != "0" && bool.Parse(text));
            }
            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
