// Stand-in for the platform's voucher type settings (IVoucherTypeService): whether each voucher type waits for an audit
// (and a mobile audit), kept in memory by the type's ID, which is its code here (none does until set), the types that can
// be audited (Appserver/config/VoucherAudit.xml), the coding rules saved, and the code prefixes that a type's
// shipped layout offers. The voucher types known are those whose coding rule is kept (the coding tree reads their module,
// visibility and order from the fields that the rules carry); the platform's table of types is not here.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SM.VoucherSetting.Interface
{
    public class VoucherTypeService : IVoucherTypeService
    {
        private static readonly Dictionary<string, bool> needAudit = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        private static readonly Dictionary<string, bool> needGzqAudit = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        // The coding rules saved so far (SaveCodeRule), by the voucher type's ID.
        private static readonly Dictionary<string, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO> codeRules =
            new Dictionary<string, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO>(StringComparer.OrdinalIgnoreCase);

        public System.Collections.IList FindList(string p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether vouchers of the type wait for an audit: as last set for the type (UpdateIsNeedAudit), else not.</summary>
        public bool IsNeedAudit(string voucherTypeCode)
        {
            lock (needAudit)
            {
                bool value;
                return voucherTypeCode != null && needAudit.TryGetValue(voucherTypeCode, out value) && value;
            }
        }

        public string GetVoucherNewCodeAlwaysAuto(Ufida.T.MP.DTO.ManufactureReportDTO dto, Dictionary<string, string> paras)
        {
            throw new NotImplementedException();
        }

        /// <summary>The voucher types that can be audited, by module (supMenuName, Name, id, code), with whether each waits for
        /// an audit and a mobile audit (1/0); none goes through a workflow or has system properties here.</summary>
        public Ufida.T.EAP.Data.UFTable FindAuditTable()
        {
            var table = new System.Data.DataTable();
            foreach (string column in new[] { "supMenuName", "Name", "id", "code", "isNeedAudit", "isNeedWorkFlow", "isNeedGzqAudit", "SysPropFields", "IsEnableWFEmail" })
            {
                table.Columns.Add(column, column == "IsEnableWFEmail" ? typeof(bool) : typeof(string));
            }
            foreach (var type in System.Xml.Linq.XDocument.Load(Ufida.T.EAP.Aop.AppserverConfig.Path("VoucherAudit.xml")).Root.Elements("VoucherType"))
            {
                string code = (string)type.Attribute("Code");
                bool gzq;
                lock (needAudit)
                {
                    needGzqAudit.TryGetValue(code, out gzq);
                }
                table.Rows.Add((string)type.Attribute("Module"), (string)type.Attribute("Name"), code, code, IsNeedAudit(code) ? "1" : "0", "0", gzq ? "1" : "0", "", false);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        /// <summary>Sets whether vouchers of the type (by its ID, as the audit page gives it) wait for an audit and a mobile audit.</summary>
        public void UpdateIsNeedAudit(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO vDto)
        {
            lock (needAudit)
            {
                needAudit[Convert.ToString(vDto.ID)] = vDto.IsNeedAudit;
                needGzqAudit[Convert.ToString(vDto.ID)] = vDto.IsNeedGzqAudit;
            }
        }

        /// <summary>The voucher type of the ID with the coding rule last saved for it; null where none is saved.</summary>
        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindById(string id)
        {
            lock (codeRules)
            {
                Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto;
                return id != null && codeRules.TryGetValue(id, out dto) ? dto : null;
            }
        }

        public List<string> GetInCodePrefixNames(Ufida.T.SM.DTO.VoucherSetting.GetInCodePrefixNamesParaDTO param)
        {
            throw new NotImplementedException();
        }

        public string GetBizCodeByVoucherName(string templateName)
        {
            throw new NotImplementedException();
        }

        public bool IsHasVoucherCodeSet(object name)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether vouchers of the type go through a workflow: no workflow is set up here.</summary>
        public bool IsNeedWorkFlow(string p0)
        {
            return false;
        }

        /// <summary>The voucher types known here, the ones whose coding rule is kept, as a table of them: for the archives'
        /// module ("AA") its types; for the system ("System") one row a module of the other types (its name its code).</summary>
        public dynamic FindDocCodeTable(string moduleName)
        {
            var rules = KeptRules();
            var rows = Same(moduleName, "AA")
                ? rules.Where(r => Same(Field(r, "moduleName"), "AA")).ToList()
                : rules.Select(r => Field(r, "moduleName")).Where(m => m != "" && !Same(m, "AA")).Distinct(StringComparer.OrdinalIgnoreCase)
                    .Select(m => new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = m, Code = m, Name = m }).ToList();
            return Table(rows);
        }

        /// <summary>The voucher types whose coding rule is kept that meet the condition's "field=value" terms ("1=1" aside),
        /// in the order of its "order by" field.</summary>
        public dynamic FindTable(string p0)
        {
            string condition = p0 ?? string.Empty;
            var order = System.Text.RegularExpressions.Regex.Match(condition, @"order\s+by\s+(\w+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            var terms = System.Text.RegularExpressions.Regex.Matches(order.Success ? condition.Substring(0, order.Index) : condition, @"([A-Za-z_]\w*)\s*=\s*(?:'((?:[^']|'')*)'|(\w+))");
            var rows = KeptRules().Where(r => terms.Cast<System.Text.RegularExpressions.Match>().All(t =>
                Same(Field(r, t.Groups[1].Value), t.Groups[2].Success ? t.Groups[2].Value.Replace("''", "'") : t.Groups[3].Value)));
            if (order.Success)
            {
                rows = rows.OrderBy(r => { decimal n; string v = Field(r, order.Groups[1].Value); return decimal.TryParse(v, out n) ? n : decimal.MaxValue; });
            }
            return Table(rows.ToList());
        }

        private static List<Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO> KeptRules()
        {
            lock (codeRules)
            {
                return codeRules.Values.ToList();
            }
        }

        // A field of the type as text ("1" for true); empty where the type holds none.
        private static string Field(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO type, string name)
        {
            object value = type.GetFieldValue(name);
            return value is bool ? ((bool)value ? "1" : "0") : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture) ?? string.Empty;
        }

        private static Ufida.T.EAP.Data.UFTable Table(IEnumerable<Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO> types)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("DTO", typeof(object));
            foreach (var type in types)
            {
                table.Rows.Add(type);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        public IList<Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO> getUsedPrefixion(string p0)
        {
            throw new NotImplementedException();
        }

        public dynamic GetVoucherTypeByVoucherName(string voucherName)
        {
            throw new NotImplementedException();
        }

        public int GetOrdinalNumberLength(string p0)
        {
            throw new NotImplementedException();
        }

        /// <summary>The prefixes that codes of the voucher type (by its ID, else its name) can begin with: the head fields of the
        /// layout that ships for the type's voucher, code or name that hold a reference, by field name and title; none where none ships.</summary>
        public List<Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO> GetPrefixionByVoucher(string nodeValue)
        {
            var type = FindById(nodeValue);
            var names = Ufida.T.EAP.WebController.VoucherHelper.LayoutNames().ToList();
            string layout = names.FirstOrDefault(n => type != null && (Same(n, type.VoucherName) || Same(n, type.Code) || Same(n, type.Name))) ?? names.FirstOrDefault(n => Same(n, nodeValue));
            var prefixes = new List<Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO>();
            if (layout != null)
            {
                foreach (var field in Ufida.T.EAP.WebController.VoucherHelper.getVoucherInfo(layout).LabelControls)
                {
                    if (field.ControlType != null && field.ControlType.StartsWith("Ref", StringComparison.OrdinalIgnoreCase))
                    {
                        prefixes.Add(new Ufida.T.SM.VoucherSetting.DTO.CodingPrefixionDTO { Code = field.FieldName, Name = field.Title });
                    }
                }
            }
            return prefixes;
        }

        private static bool Same(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The number of general ledger vouchers: the ledger isn't kept here, so there are none.</summary>
        public int GetGLVoucherCount()
        {
            return 0;
        }

        /// <summary>Keeps the voucher type's coding rule, by its ID; a type without an ID is refused.</summary>
        public void SaveCodeRule(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto)
        {
            string id = dto == null ? null : Convert.ToString(dto.ID);
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException("The voucher type has no ID.");
            }
            lock (codeRules)
            {
                codeRules[id] = dto;
            }
        }

        /// <summary>The largest serial number that codes of the voucher type hold so far: the vouchers and their codes are the
        /// business parts', and this service numbers none, so none (empty, which the page reads as 0).</summary>
        public string GetMaxSerialNumber(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto)
        {
            return string.Empty;
        }

        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindFirst(out int resultCount, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO p1, string p2, int p3)
        {
            throw new NotImplementedException();
        }

        /// <summary>The voucher type of the code: the one whose coding rule is kept, else, where whether it waits for an
        /// audit was set, one of that code (its code its ID); null where neither is known.</summary>
        public dynamic FindByCode(string menuCode)
        {
            lock (codeRules)
            {
                foreach (var dto in codeRules.Values)
                {
                    if (string.Equals(dto.Code, menuCode, StringComparison.OrdinalIgnoreCase))
                    {
                        return dto;
                    }
                }
            }
            lock (needAudit)
            {
                bool value;
                return menuCode != null && needAudit.TryGetValue(menuCode, out value)
                    ? new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = menuCode, Code = menuCode, IsNeedAudit = value }
                    : null;
            }
        }
    }
}
