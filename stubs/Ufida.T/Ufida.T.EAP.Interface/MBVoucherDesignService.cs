// Stand-in for the platform's mobile voucher designer service (IMBVoucherDesignService): keeps in memory the column sets,
// search items, voucher controls and print settings that the designer saves, and answers them back. The product's
// mobile vouchers, their groups and their grid title settings aren't here: none is listed until one is saved.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.EAP.Interface
{
    public class MBVoucherDesignService : IMBVoucherDesignService
    {
        private readonly object gate = new object();
        private readonly Dictionary<string, DataTable> colSols = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DataTable> columnSets = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DataTable> searchItems = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, DataTable> vouCtrls = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, bool> mustSelects = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        private static DataTable Table(params string[] columns)
        {
            var table = new DataTable();
            foreach (string column in columns)
            {
                table.Columns.Add(column, typeof(object));
            }
            return table;
        }

        private DataTable Saved(Dictionary<string, DataTable> store, string key)
        {
            lock (gate)
            {
                DataTable table;
                return store.TryGetValue(key ?? string.Empty, out table) ? table.Copy() : null;
            }
        }

        private void Save(Dictionary<string, DataTable> store, string key, DataTable table, string mustSelectKey, bool mustSelect)
        {
            lock (gate)
            {
                store[key ?? string.Empty] = table == null ? new DataTable() : table.Copy();
                mustSelects[mustSelectKey ?? string.Empty] = mustSelect;
            }
        }

        private static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? row[column] : DBNull.Value;
        }

        private static bool Flag(object value)
        {
            bool flag;
            return value != null && value != DBNull.Value && bool.TryParse(value.ToString(), out flag) && flag;
        }

        /// <summary>No mobile vouchers are defined here: an empty tree with the columns the designer reads.</summary>
        public DataTable GetAllMBVoucherTreeByNode(string empty, string value, bool isMbVoucher)
        {
            return Table("Text", "Value", "IsLeaf", "sourcename", "parametername", "showtitle", "shownegativeformat", "showgroup",
                "showrecord", "showemptynodisplay", "showsplit", "showrowwidth", "ShowReadOnly", "ShowSetNone", "ShowSetTitle",
                "ShowOrderMode", "ShowScan", "ShowDisplayList");
        }

        /// <summary>No grid title settings are kept: the grid keeps its columns' order and titles.</summary>
        public DataTable GetGridShowTitleSetting(string parametervalue)
        {
            return Table("field", "title", "colpos");
        }

        /// <summary>The voucher's control groups: none is defined here.</summary>
        public DataTable GetMBVouGroupDT(string sourceName, string parameterValue, bool ishead)
        {
            return Table("ID", "Title");
        }

        public dynamic GetMBVouInfo(string sourceName)
        {
            return new MBVoucherInfo();
        }

        /// <summary>A mobile voucher's groups (none here), as GetMBVouInfo answers it.</summary>
        public class MBVoucherInfo
        {
            public List<dynamic> VouGroups { get; } = new List<dynamic>();
        }

        /// <summary>The column solution of the name, from its saved rows; an empty one where none was saved.</summary>
        public Ufida.T.EAP.Aop.MBColumnSetSolutionDTO GetMBColSolDTO(string sourceName)
        {
            var solution = new Ufida.T.EAP.Aop.MBColumnSetSolutionDTO
            {
                MBColumnSetDTOs = new List<Ufida.T.EAP.Aop.MBColumnSetDTO>(),
                ColGroups = new List<dynamic>()
            };
            DataTable saved = Saved(colSols, sourceName);
            if (saved == null)
            {
                return solution;
            }
            foreach (DataRow row in saved.Rows)
            {
                string negative = Value(row, "IsNegativeFormat") + string.Empty;
                solution.MBColumnSetDTOs.Add(new Ufida.T.EAP.Aop.MBColumnSetDTO
                {
                    ID = Value(row, "ID"),
                    Field = Value(row, "Field"),
                    Caption = Value(row, "Caption"),
                    ShowCaption = Value(row, "ShowCaption"),
                    FieldType = Value(row, "FieldType"),
                    ColPos = Value(row, "ColPos"),
                    IsSelected = Flag(Value(row, "IsSelected")),
                    RowWidth = Value(row, "RowWidth") + string.Empty,
                    CanNegative = negative != string.Empty,
                    IsNegativeFormat = Flag(negative),
                    Groupid = Value(row, "GroupID") + string.Empty,
                    AllowSetTitle = Flag(Value(row, "AllowSetTitle")),
                    IsTitle = Flag(Value(row, "IsTitle")),
                    AllowSelect = Flag(Value(row, "AllowSelect")),
                    AllowSetGroup = Flag(Value(row, "AllowSetGroup"))
                });
            }
            return solution;
        }

        /// <summary>The column set saved under the name, in the columns the designer reads.</summary>
        public DataTable GetColumnSets(string solName, string type)
        {
            DataTable result = Table("ID", "Field", "Caption", "FieldType", "ColPos", "Display");
            DataTable saved = Saved(columnSets, solName);
            foreach (DataRow row in saved == null ? new DataRow[0] : saved.Rows.Cast<DataRow>().ToArray())
            {
                result.Rows.Add(Value(row, "ID"), Value(row, "Field"), Value(row, "Caption"), Value(row, "FieldType"), Value(row, "ColPos"), Flag(Value(row, "IsSelected")));
            }
            return result;
        }

        /// <summary>The search items saved under the name; an item is in the plan where it was selected.</summary>
        public DataTable GetSearchItems(string searchName)
        {
            DataTable result = Table("ID", "FieldName", "FieldTitle", "OrderNum", "PlanItemID", "AllowRecord", "IsRecord");
            DataTable saved = Saved(searchItems, searchName);
            foreach (DataRow row in saved == null ? new DataRow[0] : saved.Rows.Cast<DataRow>().ToArray())
            {
                result.Rows.Add(Value(row, "ID"), Value(row, "Field"), Value(row, "Caption"), Value(row, "ColPos"),
                    Flag(Value(row, "IsSelected")) ? 1 : 0, Flag(Value(row, "AllowRecord")), Flag(Value(row, "IsRecord")));
            }
            return result;
        }

        public DataTable GetMBVouCtrls(string mbVoucherName, string type, bool hasGroup)
        {
            return VouRows(Saved(vouCtrls, "head|" + mbVoucherName));
        }

        public DataTable GetMBVouTableCols(string mbVoucherName, string mbTableName, bool hasGroup)
        {
            return VouRows(Saved(vouCtrls, "table|" + mbVoucherName));
        }

        /// <summary>Saved voucher controls back in their stored form: flags as 1/0, ReadOnly and AllowNone the
        /// inverse of the designer's "can change" and "must enter" boxes.</summary>
        private static DataTable VouRows(DataTable saved)
        {
            DataTable result = Table("ID", "Name", "Title", "ShowTitle", "FieldType", "CtlIndex", "ColIndex", "IsSelected", "RowWidth",
                "CanNegative", "IsNegativeFormat", "GroupID", "AllowSelect", "AllowSetTitle", "IsTitle", "AllowRecord", "IsRecord",
                "AllowSetWidth", "ReadOnly", "AllowSetReadOnly", "AllowNone", "AllowSetNone", "AllowSetGroup", "OrderMode",
                "AllowSetOrderMode", "AllowScan", "AllowSetScan", "AllowDisplayList", "AllowSetDisplayList");
            foreach (DataRow row in saved == null ? new DataRow[0] : saved.Rows.Cast<DataRow>().ToArray())
            {
                string negative = Value(row, "IsNegativeFormat") + string.Empty;
                object rowWidth = Value(row, "RowWidth");
                result.Rows.Add(Value(row, "ID"), Value(row, "Name"), Value(row, "Title"), Value(row, "ShowTitle"), Value(row, "FieldType"),
                    Value(row, "CtlIndex"), Value(row, "CtlIndex"), Flag(Value(row, "IsSelected")) ? 1 : 0,
                    rowWidth + string.Empty == string.Empty ? DBNull.Value : rowWidth, negative != string.Empty, Flag(negative) ? 1 : 0,
                    Value(row, "GroupID"), Flag(Value(row, "AllowSelect")) ? 1 : 0, Flag(Value(row, "AllowSetTitle")), Flag(Value(row, "IsTitle")),
                    Flag(Value(row, "AllowRecord")), Flag(Value(row, "IsRecord")), Flag(Value(row, "AllowSetWidth")),
                    Flag(Value(row, "ReadOnly")) ? 0 : 1, Flag(Value(row, "AllowSetReadonly")), Flag(Value(row, "AllowNone")) ? 0 : 1,
                    Flag(Value(row, "AllowSetNone")), Flag(Value(row, "AllowSetGroup")), Value(row, "OrderMode"), Flag(Value(row, "AllowSetOrdermode")),
                    Flag(Value(row, "AllowScan")), Flag(Value(row, "AllowSetScan")), Flag(Value(row, "AllowDisplayListCart")), Flag(Value(row, "AllowSetDisplayListCart")));
            }
            return result;
        }

        public void SaveMBColSolDTO(string mbColSolName, DataTable newCol, string separator, bool mustSelect)
        {
            Save(colSols, mbColSolName, newCol, mbColSolName, mustSelect);
        }

        public void SaveMBPrintColSolDTO(string mbColSolName, DataTable newCol, string printParas)
        {
            lock (gate)
            {
                colSols[mbColSolName ?? string.Empty] = newCol == null ? new DataTable() : newCol.Copy();
            }
        }

        public void SaveMBVouCtrls(DataTable newCol, bool mustSelect, string parameterValue, string sourceName)
        {
            Save(vouCtrls, "head|" + sourceName, newCol, sourceName + "|" + parameterValue, mustSelect);
        }

        public void SaveMBVouTableCols(DataTable newCol, bool mustSelect, string parameterValue, string sourceName)
        {
            Save(vouCtrls, "table|" + sourceName, newCol, sourceName + "|" + parameterValue, mustSelect);
        }

        public void SaveColSolDTO(DataTable newCol, string parameterName, string sourceName, bool mustSelect)
        {
            Save(columnSets, sourceName, newCol, sourceName, mustSelect);
        }

        public void SaveSearchItems(string searchName, DataTable newCol)
        {
            Save(searchItems, searchName, newCol, searchName, false);
        }

        /// <summary>Whether the last save of the voucher's part (or of the column set of the name) asked that an
        /// empty content not show; false where none was saved.</summary>
        public bool IsMustSelect(string parameterName, string parameterValue, string sourceName)
        {
            lock (gate)
            {
                bool mustSelect;
                return mustSelects.TryGetValue(sourceName + "|" + parameterValue, out mustSelect) ? mustSelect
                    : mustSelects.TryGetValue(sourceName ?? string.Empty, out mustSelect) && mustSelect;
            }
        }

        /// <summary>The print settings: the string that the designer saves them as has a form that the client script
        /// gives, which isn't here, so none is answered (no row).</summary>
        public DataTable GetMbPrintParas(string sourceName)
        {
            DataTable result = Table("PrinterType", "PrintCount", "PrintTitle");
            return result;
        }
    }
}
