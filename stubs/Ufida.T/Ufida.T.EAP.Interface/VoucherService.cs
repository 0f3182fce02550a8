// Stand-in for the platform's voucher service (IVoucherService): the defaults that a page saves, kept in memory by group
// and control; the vouchers copied from others and the layouts that the designers changed (titles, fields, columns), kept
// in memory as copies (a layout never changed is read from its file); the titles and visibility that the tab designer
// sets, and the formulas set on fields; the grids' buttons as the layouts give them. The formula engine is not rebuilt
// (CheckExpression reports nothing).
using System;
using System.Linq;
using System.Collections.Concurrent;

namespace Ufida.T.EAP.Interface
{
    public class VoucherService : IVoucherService
    {
        private readonly ConcurrentDictionary<string, string> defaults = new ConcurrentDictionary<string, string>();

        public void Caculate(string p0, object praVoucher)
        {
            throw new NotImplementedException();
        }

        public void DataCheck(string p0, object dto)
        {
            // The voucher designer's field rules (required, non-zero) are not rebuilt: none refuses a voucher here.
        }

        /// <summary>The voucher's table of the name; where no voucher of the name ships or is kept, the grid layout of the
        /// table's name (Appserver/config/Table), as the voucher designer reads its own grid's template; null where neither is.</summary>
        public Ufida.T.EAP.SystemObject.TableInfo GetTableInfo(string voucherName, string voucherTableName)
        {
            if (IsKept(voucherName) || Ufida.T.EAP.WebController.VoucherHelper.LayoutNames().Contains(voucherName, StringComparer.OrdinalIgnoreCase))
            {
                return getVoucherInfo(voucherName).Tables.FirstOrDefault(t => string.Equals(t.Name, voucherTableName, StringComparison.OrdinalIgnoreCase));
            }
            var layout = Ufida.T.EAP.WebControls.Grid.TongGridService.ReadLayout(voucherTableName);
            if (layout == null)
            {
                return null;
            }
            var table = new Ufida.T.EAP.SystemObject.TableInfo { ID = layout.ID, Name = layout.Name, Title = layout.Title, DtoName = layout.DtoName, Visible = true, TableType = "Table" };
            ((Ufida.T.EAP.SystemObject.TongGrid.TableInfo)table).Columns = layout.Columns;
            return table;
        }

        // The vouchers kept here, by name: the copies made (CopyVoucherInfoToNewVoucher) and the layouts that the designers
        // changed; each is handed out as a copy of its own.
        private readonly System.Collections.Generic.Dictionary<string, Ufida.T.EAP.SystemObject.VoucherInfo> kept =
            new System.Collections.Generic.Dictionary<string, Ufida.T.EAP.SystemObject.VoucherInfo>(StringComparer.OrdinalIgnoreCase);

        private bool IsKept(string name)
        {
            lock (kept)
            {
                return name != null && kept.ContainsKey(name);
            }
        }

        /// <summary>The voucher's layout: as kept here, else as VoucherHelper reads it (an error where none is shipped).</summary>
        public Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string vname)
        {
            lock (kept)
            {
                Ufida.T.EAP.SystemObject.VoucherInfo voucher;
                if (vname != null && kept.TryGetValue(vname, out voucher))
                {
                    return WithSettings(Copy(voucher));
                }
            }
            return WithSettings(Ufida.T.EAP.WebController.VoucherHelper.getVoucherInfo(vname));
        }

        /// <summary>Every voucher: the layouts that ship (as kept here where changed), then the copies made here.</summary>
        public System.Collections.Generic.List<Ufida.T.EAP.SystemObject.VoucherInfo> AllVouchers()
        {
            var all = new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.VoucherInfo>();
            var layouts = Ufida.T.EAP.WebController.VoucherHelper.LayoutNames().ToList();
            lock (kept)
            {
                foreach (string name in layouts)
                {
                    Ufida.T.EAP.SystemObject.VoucherInfo voucher;
                    all.Add(kept.TryGetValue(name, out voucher) ? Copy(voucher) : Ufida.T.EAP.WebController.VoucherHelper.getVoucherInfo(name));
                }
                all.AddRange(kept.Values.Where(v => !layouts.Contains(v.Name, StringComparer.OrdinalIgnoreCase)).Select(Copy));
            }
            return all;
        }

        /// <summary>Changes the voucher of the name (as kept, else its layout) and keeps it so; an error where there is none.</summary>
        public void Change(string voucherName, Action<Ufida.T.EAP.SystemObject.VoucherInfo> change)
        {
            lock (kept)
            {
                Ufida.T.EAP.SystemObject.VoucherInfo voucher;
                if (voucherName == null || !kept.TryGetValue(voucherName, out voucher))
                {
                    voucher = Ufida.T.EAP.WebController.VoucherHelper.getVoucherInfo(voucherName);
                }
                change(voucher);
                kept[voucher.Name] = voucher;
            }
        }

        /// <summary>A copy of the voucher that shares none of its tabs, fields, tables or columns.</summary>
        private static Ufida.T.EAP.SystemObject.VoucherInfo Copy(Ufida.T.EAP.SystemObject.VoucherInfo voucher)
        {
            var copy = (Ufida.T.EAP.SystemObject.VoucherInfo)voucher.Clone();
            copy.Tabs = new Ufida.T.EAP.SystemObject.TabInfoList();
            copy.Tabs.AddRange((voucher.Tabs ?? new Ufida.T.EAP.SystemObject.TabInfoList()).Select(t => (Ufida.T.EAP.SystemObject.TabInfo)t.Clone()));
            copy.LabelControls = (voucher.LabelControls ?? new System.Collections.Generic.List<Ufida.T.EAP.Aop.LabelControlInfo>()).Select(c => (Ufida.T.EAP.Aop.LabelControlInfo)c.Clone()).ToList();
            copy.Tables = (voucher.Tables ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableInfo>()).Select(t =>
            {
                var table = (Ufida.T.EAP.SystemObject.TableInfo)t.Clone();
                table.Columns = (t.Columns ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableColumnInfo>()).Select(c => (Ufida.T.EAP.SystemObject.TableColumnInfo)c.Clone()).ToList();
                table.ColumnGroups = new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableColumnGroupInfo>(t.ColumnGroups ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableColumnGroupInfo>());
                return table;
            }).ToList();
            return copy;
        }

        /// <summary>The voucher's head field of the name (as kept, else its layout); null where it has none.</summary>
        public dynamic GetLabelControlInfo(string p0, string p1)
        {
            return getVoucherInfo(p0).LabelControls.FirstOrDefault(c => string.Equals(c.FieldName, p1, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Shows or hides the voucher's system field of the name (its ShowSysField and Visible), keeping the layout
        /// so changed.</summary>
        public void SetShowSysField(string p0, string prefixionName, bool p2)
        {
            Change(p0, voucher =>
            {
                var field = voucher.LabelControls.First(c => string.Equals(c.FieldName, prefixionName, StringComparison.OrdinalIgnoreCase));
                field.ShowSysField = p2;
                field.Visible = p2;
            });
        }

        /// <summary>True for a voucher that the field designer opens: one with a tab or a table, whose fields it lists (the
        /// layouts of neither are dialogs' layouts).</summary>
        public static bool IsDesigned(Ufida.T.EAP.SystemObject.VoucherInfo voucher)
        {
            return voucher.Tabs.Count > 0 || voucher.Tables.Count > 0;
        }

        /// <summary>Copies the voucher under the new title and a name of its own ({name}Copy{n}), which the user may rename
        /// and delete; false where there is no voucher that the designer opens, no title, or a voucher already has the title.</summary>
        public bool CopyVoucherInfoToNewVoucher(Ufida.T.EAP.SystemObject.VoucherInfo info, string newTitleName)
        {
            if (info == null || !IsDesigned(info) || string.IsNullOrWhiteSpace(newTitleName))
            {
                return false;
            }
            lock (kept)
            {
                if (IsVoucherTitleExist(newTitleName))
                {
                    return false;
                }
                var copy = Copy(info);
                int n = 1;
                while (kept.ContainsKey(info.Name + "Copy" + n))
                {
                    n++;
                }
                copy.Name = info.Name + "Copy" + n;
                copy.Title = newTitleName;
                copy.IsAllowDel = true;
                copy.IsAllowEditTitle = true;
                // The copy's tabs and tables are keyed by its own name, as a layout's are by the layout's.
                copy.ID = copy.Name;
                foreach (var tab in copy.Tabs)
                {
                    tab.ID = copy.Name + "." + tab.Name;
                }
                foreach (var table in copy.Tables)
                {
                    table.ID = copy.Name + "." + table.Name;
                    table.VoucherID = copy.ID;
                }
                kept[copy.Name] = copy;
                return true;
            }
        }

        /// <summary>Whether a voucher (a layout that ships or a copy) has the title.</summary>
        public bool IsVoucherTitleExist(string voucherTitle)
        {
            return AllVouchers().Any(v => string.Equals(v.Title, voucherTitle, StringComparison.Ordinal));
        }

        /// <summary>The vouchers of the style (p0; -1 for all); the callers give no further condition.</summary>
        public System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllVoucher(int p0, string empty)
        {
            return AllVouchers().Where(v => p0 < 0 || v.VoucherStyle == p0).ToList();
        }

        /// <summary>The formula engine's check of a voucher's expression: the engine isn't rebuilt, so nothing is reported
        /// (an empty answer) and the page goes on as with an expression that passed.</summary>
        public void CheckExpression(string vouchername, string exp, out string isValid)
        {
            isValid = string.Empty;
        }

        /// <summary>The vouchers that hold the field: in the head (p1 0) a label control of the name, in the body (p1 1) a
        /// table with a column of the name; where no field is named, every voucher with a head, or with a body.</summary>
        public System.Collections.Generic.IList<Ufida.T.EAP.SystemObject.VoucherInfo> getAllFromVoucherTree(string fieldName, int p1)
        {
            bool any = string.IsNullOrEmpty(fieldName);
            return AllVouchers().Where(v => p1 == 0
                ? (v.LabelControls ?? new System.Collections.Generic.List<Ufida.T.EAP.Aop.LabelControlInfo>()).Any(c => any || string.Equals(c.Name, fieldName, StringComparison.OrdinalIgnoreCase))
                : (v.Tables ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableInfo>()).Any(t => any
                    || (t.Columns ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableColumnInfo>()).Any(c => string.Equals(c.Name, fieldName, StringComparison.OrdinalIgnoreCase)))).ToList();
        }

        public System.Collections.Generic.Dictionary<string, string> GetVoucherFormulaFieldTitleDic(string strVoucherName, string strDTOName, string strTabName, string strmethodAliName, string strFieldName)
        {
            throw new NotImplementedException();
        }

        public void SaveVoucherInfo(Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo)
        {
            throw new NotImplementedException();
        }

        // The vouchers whose grid is set to download internally (SetGridDownInternal), by name.
        private readonly ConcurrentDictionary<string, bool> downInternal = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public void SetGridDownInternal(string voucherName, bool isdownInternal)
        {
            downInternal[voucherName ?? string.Empty] = isdownInternal;
        }

        /// <summary>Gives the voucher (a copy, or a layout, kept so from then on) the title.</summary>
        public void UpdateVoucherTitle(string voucherName, string voucherTitle)
        {
            Change(voucherName, v => v.Title = voucherTitle);
        }

        /// <summary>Drops the copy of the voucher's name; false for a layout that ships (the platform's own vouchers stay)
        /// and for one that isn't kept.</summary>
        public bool DropVoucherInfo(Ufida.T.EAP.SystemObject.VoucherInfo p0)
        {
            if (p0 == null || Ufida.T.EAP.WebController.VoucherHelper.LayoutNames().Contains((string)p0.Name, StringComparer.OrdinalIgnoreCase))
            {
                return false;
            }
            lock (kept)
            {
                return kept.Remove(p0.Name);
            }
        }

        /// <summary>Whether the voucher's grid was last set to download internally; false where it never was.</summary>
        public bool IsDownInternal(string voucherName)
        {
            bool value;
            return downInternal.TryGetValue(voucherName ?? string.Empty, out value) && value;
        }

        // The formulas set on vouchers' fields (SetFieldFormula), by voucher, tab and field.
        private readonly ConcurrentDictionary<string, System.Collections.Generic.Dictionary<string, object>> formulas =
            new ConcurrentDictionary<string, System.Collections.Generic.Dictionary<string, object>>(StringComparer.OrdinalIgnoreCase);

        private static string FormulaKey(string voucherName, string tabName, string fieldName)
        {
            return (voucherName ?? string.Empty).Trim() + "|" + (tabName ?? string.Empty).Trim() + "|" + (fieldName ?? string.Empty).Trim();
        }

        /// <summary>Whether the voucher holds the field, where a formula can be set: in the table of the tab's name where
        /// there is one (a column of the name), else in the head (a label control of the name); false where there is no
        /// such voucher. The method (methodAliName) doesn't narrow it here.</summary>
        public bool GetIsFieldCanSetFormula(string voucherName, string tabName, string methodAliName, string fieldName)
        {
            var voucher = AllVouchers().FirstOrDefault(v => string.Equals(v.Name, voucherName, StringComparison.OrdinalIgnoreCase));
            if (voucher == null || string.IsNullOrEmpty(fieldName))
            {
                return false;
            }
            var table = (voucher.Tables ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableInfo>())
                .FirstOrDefault(t => !string.IsNullOrEmpty(tabName) && string.Equals(t.Name, tabName, StringComparison.OrdinalIgnoreCase));
            return table != null
                ? (table.Columns ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableColumnInfo>()).Any(c => string.Equals(c.Name, fieldName, StringComparison.OrdinalIgnoreCase))
                : voucher.FindLabelControl(fieldName) != null;
        }

        /// <summary>The formula last set on the field, as it was set; an empty one where none was.</summary>
        public System.Collections.Generic.Dictionary<string, object> GetFieldFormula(string voucherName, string tabName, string fieldName)
        {
            System.Collections.Generic.Dictionary<string, object> formula;
            return formulas.TryGetValue(FormulaKey(voucherName, tabName, fieldName), out formula)
                ? new System.Collections.Generic.Dictionary<string, object>(formula, StringComparer.OrdinalIgnoreCase)
                : new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Keeps the formula of a JSON object (its VoucherName, TabName and FieldName name the field; its other
        /// values are the formula's settings); false where the voucher holds no such field that can take one.</summary>
        public bool SetFieldFormula(string json)
        {
            var formula = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(json ?? string.Empty);
            if (formula == null)
            {
                return false;
            }
            formula = new System.Collections.Generic.Dictionary<string, object>(formula, StringComparer.OrdinalIgnoreCase);
            System.Func<string, string> value = key => formula.ContainsKey(key) ? Convert.ToString(formula[key]) : null;
            if (!GetIsFieldCanSetFormula(value("VoucherName"), value("TabName"), value("MethodAliName"), value("FieldName")))
            {
                return false;
            }
            formulas[FormulaKey(value("VoucherName"), value("TabName"), value("FieldName"))] = formula;
            return true;
        }

        // The visibility and titles that the tab designer set, by the tab's or table's ID; getVoucherInfo applies them.
        private readonly ConcurrentDictionary<string, bool> visibles = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        private readonly ConcurrentDictionary<string, string> titles = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void SetTabVisible(object p0, bool p1)
        {
            visibles[Convert.ToString(p0)] = p1;
        }

        public void SetTabTitle(object p0, string p1)
        {
            titles[Convert.ToString(p0)] = p1;
        }

        public void SetTableVisible(object p0, bool p1)
        {
            visibles[Convert.ToString(p0)] = p1;
        }

        public void SetTableTitle(object p0, string p1)
        {
            titles[Convert.ToString(p0)] = p1;
        }

        /// <summary>The voucher with the visibility and titles set on its tabs and tables.</summary>
        private Ufida.T.EAP.SystemObject.VoucherInfo WithSettings(Ufida.T.EAP.SystemObject.VoucherInfo voucher)
        {
            foreach (var tab in voucher.Tabs ?? new Ufida.T.EAP.SystemObject.TabInfoList())
            {
                bool visible;
                string title;
                if (visibles.TryGetValue(Convert.ToString(tab.ID) ?? string.Empty, out visible)) tab.Visible = visible;
                if (titles.TryGetValue(Convert.ToString(tab.ID) ?? string.Empty, out title)) tab.Title = title;
            }
            foreach (var table in voucher.Tables ?? new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.TableInfo>())
            {
                bool visible;
                string title;
                if (visibles.TryGetValue(Convert.ToString(table.ID) ?? string.Empty, out visible)) table.Visible = visible;
                if (titles.TryGetValue(Convert.ToString(table.ID) ?? string.Empty, out title)) table.Title = title;
            }
            return voucher;
        }

        /// <summary>Whether the voucher of the business code keeps a column set per search plan: a voucher's setting that no
        /// voucher here makes, so none does.</summary>
        public bool IsSupportMultiSearchPlan(string bizCode)
        {
            return false;
        }

        /// <summary>The buttons of the voucher's grid (p0's table p1), as its layout gives them; no user sets them here, so
        /// every user has the layout's. None where the table gives none; an error where there is no such voucher.</summary>
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo>> GetGridButtonsInfo(string p0, string p1, string userID, bool p3)
        {
            var table = getVoucherInfo(p0).Tables.FirstOrDefault(t => string.Equals(t.Name, p1, StringComparison.OrdinalIgnoreCase));
            return table == null || table.AssistGridButton == null
                ? new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo>>()
                : table.AssistGridButton.ToList();
        }

        public void SaveDefaultValue(string group, string controlID, string newValue)
        {
            defaults[group + "/" + controlID] = newValue;
        }

        public string GetDefaultValue(string group, string controlID)
        {
            string value;
            return defaults.TryGetValue(group + "/" + controlID, out value) ? value : null;
        }

        public Ufida.T.EAP.SystemObject.VoucherInfo getSimpleVoucherInfo(object p0)
        {
            throw new NotImplementedException();
        }

        public string getVoucherNameById(object c)
        {
            throw new NotImplementedException();
        }

        public void CalculateQuantity(string p0, object saleOrderDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public void Caculate(string p0, Ufida.T.SA.DTO.SaleQuotationDTO saleQuotationDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public System.Collections.Generic.Dictionary<string, string> getSelectFieldsForExportTemplate(string p0)
        {
            throw new NotImplementedException();
        }

        public void Caculate(string p0, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public void Caculate(string p0, Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, bool p2)
        {
            throw new NotImplementedException();
        }

        public void DataCheck(Ufida.T.EAP.SystemObject.VoucherInfo origVoucherInfo, Ufida.T.SA.DTO.SADTO dTO, int p2, System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> dic, bool p4)
        {
            // As DataCheck(name, dto): the designer's field rules are not rebuilt, none refuses a voucher here.
        }
    }
}
