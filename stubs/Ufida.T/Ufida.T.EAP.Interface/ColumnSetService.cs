// Stand-in for the platform's column set service (IColumnSetService): each user's column set of a grid (its columns, in
// order, with their titles, widths and display) and its plan (title, whether details show), by column set key and search
// plan, kept in memory as the column set pages save them; the drop-down grids' column sets, by key, for every user. The
// grids' system column sets aren't here: a grid that the user never set has the drop-down grid's columns where one was
// set, else none, and its plan is the key's, showing no details and no totals.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Data;

namespace Ufida.T.EAP.Interface
{
    public class ColumnSetService : IColumnSetService
    {
        private readonly Dictionary<string, DataTable> columnSets = new Dictionary<string, DataTable>();

        private readonly Dictionary<string, DataTable> solutions = new Dictionary<string, DataTable>();

        private static string Key(object columnSetKey, string user, int idSearchPlan)
        {
            return columnSetKey + "\n" + user + "\n" + idSearchPlan;
        }

        /// <summary>The columns that a column set holds where none is kept.</summary>
        private static DataTable EmptyColumnSet()
        {
            var table = new DataTable("ColumnSet");
            foreach (string column in new[] { "Key", "Field", "Title", "Caption", "Width", "Align", "OrderMode", "colPos", "idParent" })
            {
                table.Columns.Add(column, typeof(string));
            }
            foreach (string column in new[] { "Display", "IsMergeColumn", "IsTotal", "issystem" })
            {
                table.Columns.Add(column, typeof(bool));
            }
            return table;
        }

        /// <summary>The posted columns less those that the column set page derives from the others when it shows them.</summary>
        private static DataTable Stored(DataTable posted)
        {
            DataTable table = posted.Copy();
            foreach (string derived in new[] { "parentRowIndex", "sonRowIndex", "OrderModeName", "AlignName", "PartType", "CanSetSort", "LevelColumn" })
            {
                if (table.Columns.Contains(derived))
                {
                    table.Columns.Remove(derived);
                }
            }
            return table;
        }

        private static UFTable Copy(Dictionary<string, DataTable> store, string key, Func<DataTable> none)
        {
            lock (store)
            {
                DataTable kept;
                return new UFTable(store.TryGetValue(key, out kept) ? kept.Copy() : none());
            }
        }

        public UFTable GetColumnSetSolutionTable(string p0, string strUserID, bool p2, string strDBAccount, int idSearchPlan)
        {
            // p2: the system's default plan, not the user's.
            return Copy(solutions, p2 ? string.Empty : Key(p0, strUserID, idSearchPlan), () =>
            {
                var table = new DataTable("ColumnSetSolution");
                table.Columns.Add("ColumnSetKey", typeof(string));
                table.Columns.Add("Title", typeof(string));
                table.Columns.Add("IsShowDetail", typeof(bool));
                table.Columns.Add("IsFirstShowDetail", typeof(bool));
                table.Columns.Add("IsTotal", typeof(bool));
                table.Rows.Add(p0, p0, false, false, false);
                return table;
            });
        }

        public UFTable GetColumnSetSolutionTable(string p0, string strUserID, bool p2, string strDBAccount)
        {
            return GetColumnSetSolutionTable(p0, strUserID, p2, strDBAccount, 0);
        }

        /// <summary>Keeps the user's plan and columns of the plan's column set (its ColumnSetKey).</summary>
        public void UpdateColumnSolutionAndColumnSetTable(UFTable ufTableGet, UFTable ufTable, string userName, string strDBAccount, int idSearchPlan)
        {
            string key = Key(ufTableGet.DataTable.Rows[0]["ColumnSetKey"], userName, idSearchPlan);
            lock (solutions)
            {
                solutions[key] = ufTableGet.DataTable.Copy();
            }
            lock (columnSets)
            {
                columnSets[key] = Stored(ufTable.DataTable);
            }
        }

        public void UpdateColumnSolutionAndColumnSetTable(UFTable ufTableGet, UFTable ufTable, string userName, string strDBAccount)
        {
            UpdateColumnSolutionAndColumnSetTable(ufTableGet, ufTable, userName, strDBAccount, 0);
        }

        /// <summary>Keeps the drop-down grids' column sets that the rows give, each under its column set key (the rows' Key),
        /// for every user.</summary>
        public void UpdateDropDownGridColumnSetTable(UFTable uFTable, string strDBAccount)
        {
            DataTable rows = uFTable.DataTable;
            if (!rows.Columns.Contains("Key"))
            {
                throw new ArgumentException("The column set's rows name no column set (Key).");
            }
            lock (columnSets)
            {
                foreach (var set in rows.Rows.Cast<DataRow>().GroupBy(r => Convert.ToString(r["Key"])))
                {
                    DataTable kept = rows.Clone();
                    foreach (DataRow row in set)
                    {
                        kept.ImportRow(row);
                    }
                    columnSets[Key(set.Key, string.Empty, 0)] = Stored(kept);
                }
            }
        }

        public UFTable GetColumnSetTable(object p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode, bool p6, int idSearchPlan, string sourceVoucherType)
        {
            // p2: the system's default columns, not the user's.
            return Copy(columnSets, p2 ? string.Empty : Key(p0, strUserID, idSearchPlan), () => Copy(columnSets, Key(p0, string.Empty, 0), EmptyColumnSet).DataTable);
        }

        /// <summary>Nothing is cached: each call reads the kept column sets.</summary>
        public void ClearColumnSetCache()
        {
        }

        public UFTable GetColumnSetTable(string p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode, bool p6, int idSearchPlan)
        {
            return GetColumnSetTable(p0, strUserID, p2, strDBAccount, p4, strBussCode, p6, idSearchPlan, string.Empty);
        }

        public UFTable GetColumnSetTable(string p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode, object p6)
        {
            return GetColumnSetTable(p0, strUserID, p2, strDBAccount, p4, strBussCode, false, 0, Convert.ToString(p6));
        }

        public UFTable GetColumnSetTable(string p0, string strUserID, bool p2, string strDBAccount, bool p4, string strBussCode)
        {
            return GetColumnSetTable(p0, strUserID, p2, strDBAccount, p4, strBussCode, false, 0, string.Empty);
        }

        /// <summary>The fields of the grid (p2) and whether each is displayed, from the user's column set.</summary>
        public UFTable GetGridValidFieldsInfor(string empty, string strUserID, string p2, string empty2, string empty3, string strBussCode, bool p6, string strSourceVoucherType, int idSearchPlan)
        {
            DataTable columns = GetColumnSetTable(p2, strUserID, false, empty2, false, strBussCode, p6, idSearchPlan, strSourceVoucherType).DataTable;
            var table = new DataTable("ValidFields");
            table.Columns.Add("Field", typeof(string));
            table.Columns.Add("Display", typeof(object));
            foreach (DataRow row in columns.Rows)
            {
                table.Rows.Add(row["Field"], row["Display"]);
            }
            return new UFTable(table);
        }

        public UFTable GetGridValidFieldsInfor(string empty, string strUserID, string p2, string empty2, string empty3, string strBussCode, bool p6, object idSearchPlan)
        {
            // The pages give here either the search plan or the source voucher type.
            return idSearchPlan is int
                ? GetGridValidFieldsInfor(empty, strUserID, p2, empty2, empty3, strBussCode, p6, string.Empty, (int)idSearchPlan)
                : GetGridValidFieldsInfor(empty, strUserID, p2, empty2, empty3, strBussCode, p6, Convert.ToString(idSearchPlan), 0);
        }

        public UFTable GetGridValidFieldsInfor(string empty, string strUserID, string p2, string empty2, string empty3, string strBussCode, bool p6)
        {
            return GetGridValidFieldsInfor(empty, strUserID, p2, empty2, empty3, strBussCode, p6, string.Empty, 0);
        }

        public bool GetColumnSetIsRearch(string p0, string strUserID)
        {
            throw new NotImplementedException();
        }
    }
}
