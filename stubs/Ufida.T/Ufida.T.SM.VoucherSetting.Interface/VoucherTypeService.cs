// Stand-in for the platform's voucher type settings (IVoucherTypeService): the voucher types are the rows of SM_VoucherType
// (db/schema.sql ships the program's own), with their module, place in the coding tree and coding rule, which the coding
// page saves there; whether each type waits for an audit (and a mobile audit) is kept in memory by the type's ID, which
// is its code here (none does until set), with the types that can be audited (Appserver/config/VoucherAudit.xml), and the
// code prefixes that a type's shipped layout offers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SM.VoucherSetting.Interface
{
    public class VoucherTypeService : IVoucherTypeService
    {
        private static readonly Dictionary<string, bool> needAudit = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        private static readonly Dictionary<string, bool> needGzqAudit = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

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

        /// <summary>The voucher type of the ID (or of the code, which stands for a type's ID elsewhere here); null where
        /// SM_VoucherType has none.</summary>
        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindById(string id)
        {
            return Types("cast(id as varchar(30)) = @id or code = @id order by id", new Dictionary<string, object> { { "@id", id ?? "" } }).FirstOrDefault();
        }

        public List<string> GetInCodePrefixNames(Ufida.T.SM.DTO.VoucherSetting.GetInCodePrefixNamesParaDTO param)
        {
            throw new NotImplementedException();
        }

        /// <summary>The business (menu) code of the voucher of the name: the code of its voucher type (SM_VoucherType's
        /// voucherName); empty where no type names it.</summary>
        public string GetBizCodeByVoucherName(string templateName)
        {
            var type = Types("voucherName = @name order by id", new Dictionary<string, object> { { "@name", templateName ?? "" } }).FirstOrDefault();
            return type == null ? string.Empty : type.Code ?? string.Empty;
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

        /// <summary>The voucher types for the coding tree, as a table of them: for the archives' module ("AA") its types; for
        /// the system ("System") one row a module of the other types (its name its code), in the order of their types.</summary>
        public dynamic FindDocCodeTable(string moduleName)
        {
            if (Same(moduleName, "AA"))
            {
                return Table(Types("modulename = 'AA' order by displayorder, id", null));
            }
            var modules = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(
                "select modulename from SM_VoucherType where modulename <> 'AA' and modulename <> '' group by modulename order by min(displayorder), modulename");
            return Table(modules.Rows.Cast<System.Data.DataRow>().Select(r => (string)r[0])
                .Select(m => new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO { ID = m, Code = m, Name = m }));
        }

        /// <summary>The voucher types that meet the caller's condition (SQL over SM_VoucherType's columns, as the pages
        /// write it, an "order by" included).</summary>
        public dynamic FindTable(string p0)
        {
            return Table(Types(p0, null));
        }

        // The rows of SM_VoucherType that meet the condition, each a voucher type with its columns as its fields.
        private static List<Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO> Types(string condition, Dictionary<string, object> parameters)
        {
            var types = new List<Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO>();
            foreach (System.Data.DataRow row in Ufida.T.EAP.Dal.DBSessionFactory.getDBSession()
                .findTable("select * from SM_VoucherType where " + condition, parameters ?? new Dictionary<string, object>()).DataTable.Rows)
            {
                var type = new Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO();
                foreach (System.Data.DataColumn column in row.Table.Columns)
                {
                    if (row[column] != DBNull.Value)
                    {
                        type.SetFieldValue(column.ColumnName, row[column]);
                    }
                }
                ((Ufida.T.EAP.Domains.DTO)type).Code = type.Code;
                ((Ufida.T.EAP.Domains.DTO)type).Name = type.Name;
                type.IsNeedAudit = type.Code != null && new VoucherTypeService().IsNeedAudit(type.Code);
                types.Add(type);
            }
            return types;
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

        /// <summary>Saves the voucher type's coding rule in its row of SM_VoucherType: each column that the rule gives a value
        /// (its start number, module, place in the tree), but the type's ID, code, name and audit flag; a type that
        /// SM_VoucherType doesn't hold is refused.</summary>
        public void SaveCodeRule(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto)
        {
            var type = dto == null ? null : FindById(Convert.ToString(dto.ID));
            if (type == null)
            {
                throw new ArgumentException("No voucher type of the ID " + (dto == null ? null : dto.ID) + ".");
            }
            Ufida.T.EAP.Dal.DBSession session = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession();
            var values = new Dictionary<string, object> { { "@id", Convert.ToInt64(type.ID) } };
            foreach (System.Data.DataColumn column in session.findDataTable("select * from SM_VoucherType where 1 = 0").Columns)
            {
                object value = dto.GetFieldValue(column.ColumnName);
                if (value != null && !new[] { "id", "code", "name", "isneedaudit" }.Contains(column.ColumnName))
                {
                    values["@" + column.ColumnName] = value is bool ? ((bool)value ? 1 : 0) : value;
                }
            }
            if (values.Count > 1)
            {
                session.findTable("update SM_VoucherType set " + string.Join(", ", values.Keys.Skip(1).Select(k => k.Substring(1) + " = " + k)) + " where id = @id", values);
            }
        }

        /// <summary>The largest serial number that codes of the voucher type hold so far: the vouchers and their codes are the
        /// business parts', and this service numbers none, so none (empty, which the page reads as 0).</summary>
        public string GetMaxSerialNumber(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO dto)
        {
            return string.Empty;
        }

        /// <summary>The first voucher type that meets the caller's condition (as FindTable), and how many do; null where none.</summary>
        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO FindFirst(out int resultCount, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO p1, string p2, int p3)
        {
            List<Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO> types = Types(p2, null);
            resultCount = types.Count;
            return types.FirstOrDefault();
        }

        /// <summary>The voucher type of the code (its row in SM_VoucherType), else, where whether it waits for an audit was
        /// set, one of that code (its code its ID); null where neither is known.</summary>
        public dynamic FindByCode(string menuCode)
        {
            var type = Types("code = @code order by id", new Dictionary<string, object> { { "@code", menuCode ?? "" } }).FirstOrDefault();
            if (type != null)
            {
                return type;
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
