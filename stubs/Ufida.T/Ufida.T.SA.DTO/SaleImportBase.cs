// Stand-in for Ufida.T.SA.DTO.SaleImportBase, which no part holds: the base of the sales imports (006's SaleOrderImport,
// SaleDeliveryImoport, SaleInvoiceImoport), written from them. The import engine hands it the vouchers that it read from
// a workbook: their archives as the codes that the workbook gave (dynamic fields OLD_{Field}), which are resolved from
// the archive tables (AA_Partner, AA_Department, AA_Person, AA_Inventory).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Ufida.T.SA.DTO
{
    public class SaleImportBase
    {
        public string VoucherTypeCode { get; set; }
        public Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo { get; set; }
        public Ufida.T.EAP.SystemObject.VoucherInfo OrigVoucherInfo { get; set; }

        /// <summary>The archive fields that an import gives by code: the table that holds them, the DTO that they are read
        /// into and the field that holds the ID.</summary>
        private static readonly Dictionary<string, Tuple<string, Type, string>> Archives = new Dictionary<string, Tuple<string, Type, string>>(StringComparer.OrdinalIgnoreCase)
        {
            { "Customer", Tuple.Create("AA_Partner", typeof(Ufida.T.AA.DTO.PartnerDTO), "Idcustomer") },
            { "SettleCustomer", Tuple.Create("AA_Partner", typeof(Ufida.T.AA.DTO.PartnerDTO), "IdsettleCustomer") },
            { "Department", Tuple.Create("AA_Department", typeof(Ufida.T.AA.DTO.DepartmentDTO), "Iddepartment") },
            { "Clerk", Tuple.Create("AA_Person", typeof(Ufida.T.AA.DTO.PersonDTO), "Idclerk") },
            { "Inventory", Tuple.Create("AA_Inventory", typeof(Ufida.T.AA.DTO.InventoryDTO), "Idinventory") },
        };

        /// <summary>The import's voucher type (param "VoucherTypeCode") and the voucher's layout where one ships; each voucher
        /// is made by the signed-in user, dated today and a common sale where the workbook gave no date or business type.</summary>
        public void SetVoucherSysInfo(IList<Ufida.T.EAP.Domains.DTO> dtos, Dictionary<string, object> param)
        {
            object code, name;
            VoucherTypeCode = param.TryGetValue("VoucherTypeCode", out code) ? Convert.ToString(code) : VoucherTypeCode;
            if (param.TryGetValue("VoucherName", out name) && Ufida.T.EAP.WebController.VoucherHelper.LayoutNames().Contains(Convert.ToString(name), StringComparer.OrdinalIgnoreCase))
            {
                voucherInfo = OrigVoucherInfo = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IVoucherService>().getVoucherInfo(Convert.ToString(name));
            }
            foreach (Ufida.T.EAP.Domains.DTO dto in dtos)
            {
                if (DateTime.MinValue.Equals(dto.GetFieldValue("VoucherDate")))
                {
                    dto.SetFieldValue("VoucherDate", DateTime.Today);
                }
                dto.SetFieldValue("Maker", Ufida.T.SCM.Base.SCMSystem.GetUserName());
                if (dto.GetType().GetProperty("BusinessType") != null && dto.GetFieldValue("BusinessType") == null)
                {
                    dto.SetFieldValue("BusinessType", (object)SaleDeliveryBusinessType.Common);
                    dto.SetFieldValue("IdbusinessType", (object)SaleDeliveryBusinessType.Common.ID);
                }
            }
        }

        /// <summary>Resolves each archive code that the vouchers and their lines hold (OLD_{Field}) into the archive's record
        /// and its ID; a code that no record has leaves the field empty, for the checks to refuse.</summary>
        public void CompleteAttribute(IList<Ufida.T.EAP.Domains.DTO> dtos)
        {
            foreach (Ufida.T.EAP.Domains.DTO dto in dtos)
            {
                Complete(dto);
                foreach (Ufida.T.EAP.Domains.DTO line in ((Ufida.T.SCM.DTO.SCMVoucherBaseDTO)dto).GetDetails())
                {
                    Complete(line);
                }
            }
        }

        private static void Complete(Ufida.T.EAP.Domains.DTO dto)
        {
            foreach (KeyValuePair<string, Tuple<string, Type, string>> archive in Archives)
            {
                object code = dto.GetDynamicFieldValue("OLD_" + archive.Key);
                if (code == null)
                {
                    continue;
                }
                DataTable table = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select * from " + archive.Value.Item1 + " where code = @code",
                    new Dictionary<string, object> { { "@code", Convert.ToString(code) } }).DataTable;
                if (table.Rows.Count == 0)
                {
                    continue;
                }
                DataRow row = table.Rows[0];
                object record = Activator.CreateInstance(archive.Value.Item2);
                foreach (DataColumn column in table.Columns)
                {
                    object value = row[column] == DBNull.Value ? null : row[column];
                    if (string.Equals(column.ColumnName, "disabled", StringComparison.OrdinalIgnoreCase))
                    {
                        value = value != null && Convert.ToInt32(value) != 0;
                    }
                    System.Reflection.PropertyInfo property = null;
                    for (Type type = archive.Value.Item2; property == null && type != null; type = type.BaseType)
                    {
                        property = type.GetProperty(column.ColumnName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance
                            | System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.DeclaredOnly);
                    }
                    if (property != null && property.CanWrite && value != null)
                    {
                        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        property.SetValue(record, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type), null);
                    }
                }
                dto.SetFieldValue(archive.Key, record);
                System.Reflection.PropertyInfo id = dto.GetType().GetProperties().FirstOrDefault(p => string.Equals(p.Name, archive.Value.Item3, StringComparison.OrdinalIgnoreCase));
                if (id != null)
                {
                    Type idType = Nullable.GetUnderlyingType(id.PropertyType) ?? id.PropertyType;
                    id.SetValue(dto, idType == typeof(object) ? row["id"] : Convert.ChangeType(row["id"], idType), null);
                }
            }
        }

        /// <summary>Audits the saved voucher where its auditor, as the workbook gave it, is the signed-in user: through the
        /// service interface that audits vouchers of its type.</summary>
        public void VoucherAuditSubmit(SADTO item)
        {
            string auditor = Convert.ToString(item.GetFieldValue("Auditor"));
            if (string.IsNullOrEmpty(auditor) || auditor != Convert.ToString(Ufida.T.SCM.Base.SCMSystem.GetUserName()))
            {
                return;
            }
            Type service = Ufida.T.EAP.Aop.ServiceFactory.LoadedTypes().FirstOrDefault(t => t.IsInterface && t.GetMethod("Audit", new[] { item.GetType() }) != null);
            if (service == null)
            {
                throw new Ufida.T.EAP.ErrorInfo.BusinessException("ImportAuditNotSupported", "此单据导入时不能审核");
            }
            try
            {
                service.GetMethod("Audit", new[] { item.GetType() }).Invoke(Ufida.T.EAP.Aop.ServiceFactory.getService(service), new object[] { item });
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }
}
