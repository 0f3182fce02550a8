// Stand-in for the platform's voucher service (IVoucherService): the defaults that a page saves, kept in memory by group
// and control, the vouchers copied from others, the titles and visibility that the tab designer sets, and the formulas set
// on fields; the voucher designer's other members are not rebuilt, nor is the formula engine (CheckExpression reports
// nothing).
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

        public Ufida.T.EAP.SystemObject.TableInfo GetTableInfo(string voucherName, string voucherTableName)
        {
            throw new NotImplementedException();
        }

        // The vouchers copied from others (CopyVoucherInfoToNewVoucher), by name.
        private readonly System.Collections.Generic.Dictionary<string, Ufida.T.EAP.SystemObject.VoucherInfo> copies =
            new System.Collections.Generic.Dictionary<string, Ufida.T.EAP.SystemObject.VoucherInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The voucher's layout: a copy made here, else as VoucherHelper reads it (an error where none is shipped).</summary>
        public Ufida.T.EAP.SystemObject.VoucherInfo getVoucherInfo(string vname)
        {
            lock (copies)
            {
                Ufida.T.EAP.SystemObject.VoucherInfo copy;
                if (vname != null && copies.TryGetValue(vname, out copy))
                {
                    return WithSettings(copy);
                }
            }
            return WithSettings(Ufida.T.EAP.WebController.VoucherHelper.getVoucherInfo(vname));
        }

        /// <summary>Every voucher: the layouts that ship, then the copies made here.</summary>
        public System.Collections.Generic.List<Ufida.T.EAP.SystemObject.VoucherInfo> AllVouchers()
        {
            var all = new System.Collections.Generic.List<Ufida.T.EAP.SystemObject.VoucherInfo>();
            foreach (string name in Ufida.T.EAP.WebController.VoucherHelper.LayoutNames())
            {
                all.Add(Ufida.T.EAP.WebController.VoucherHelper.getVoucherInfo(name));
            }
            lock (copies)
            {
                all.AddRange(copies.Values);
            }
            return all;
        }

        public dynamic GetLabelControlInfo(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void SetShowSysField(string p0, string prefixionName, bool p2)
        {
            throw new NotImplementedException();
        }

        /// <summary>Copies the voucher under the new title and a name of its own ({name}Copy{n}); false where there is no
        /// voucher, no title, or a voucher already has the title.</summary>
        public bool CopyVoucherInfoToNewVoucher(Ufida.T.EAP.SystemObject.VoucherInfo info, string newTitleName)
        {
            if (info == null || string.IsNullOrWhiteSpace(newTitleName))
            {
                return false;
            }
            lock (copies)
            {
                if (IsVoucherTitleExist(newTitleName))
                {
                    return false;
                }
                var copy = (Ufida.T.EAP.SystemObject.VoucherInfo)info.Clone();
                int n = 1;
                while (copies.ContainsKey(info.Name + "Copy" + n))
                {
                    n++;
                }
                copy.Name = info.Name + "Copy" + n;
                copy.Title = newTitleName;
                copies[copy.Name] = copy;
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

        public void UpdateVoucherTitle(string voucherName, string voucherTitle)
        {
            throw new NotImplementedException();
        }

        public bool DropVoucherInfo(Ufida.T.EAP.SystemObject.VoucherInfo p0)
        {
            throw new NotImplementedException();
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

        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Ufida.T.EAP.WebControls.Grid.GridButtonInfo>> GetGridButtonsInfo(string p0, string p1, string userID, bool p3)
        {
            throw new NotImplementedException();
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
