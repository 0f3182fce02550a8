// Stand-in for Ufida.T.MP.DTO.ManufactureReportDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class ManufactureReportDTO : Ufida.T.EAP.Domains.DTO
    {
        public List<ManufactureReportDetailDTO> ManufactureReportDetails { get; set; }
        public dynamic BusinessType { get; set; }
        public dynamic ID { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public Ufida.T.EAP.Domains.EnumItem DataSource { get; set; }
        public string Ts { get; set; }
        public string Code { get; set; }
        public bool IsModifiedCode { get; set; }
        public DateTime VoucherDate { get; set; }
        public dynamic IdbusinessType { get; set; }
        public dynamic Iddepartment { get; set; }
        public dynamic Department { get; set; }
        public dynamic IdPerson { get; set; }
        public Ufida.T.AA.DTO.PersonDTO Person { get; set; }
        public dynamic Memo { get; set; }
        public bool IsAutoGenerateRecieveVoucher { get; set; }
        public string ExternalCode { get; set; }
        public bool IsProcessAutoQualityInspect { get; set; }
        public List<string> DynamicPropertyKeys { get; set; }
        public static dynamic AttributeFields { get; set; }
        public dynamic VoucherState { get; set; }
        public dynamic MakerId { get; set; }
        public dynamic IdsourceVoucherType { get; set; }
        public bool IsCarriedForwardIn { get; set; }
        public dynamic Maker { get; set; }
        public dynamic MadeDate { get; set; }
        public DateTime CreatedTime { get; set; }
        public DateTime Updated { get; set; }
        public dynamic Reviser { get; set; }
        public dynamic AuditorId { get; set; }
        public dynamic Auditor { get; set; }
        public DateTime AuditedDate { get; set; }
        public DateTime AuditedTime { get; set; }
        public dynamic ManufactureOrderId { get; set; }
        public dynamic ManufactureOrderCode { get; set; }
        public dynamic SaleOrderId { get; set; }
        public dynamic SaleOrderCode { get; set; }
        public object IdWorkShop { get; set; }
        public dynamic WorkShop { get; set; }
        public object IdPartner { get; set; }
        public dynamic Partner { get; set; }
        public object Idinventory { get; set; }
        public dynamic Inventory { get; set; }
        public object Idcustomer { get; set; }
        public dynamic Customer { get; set; }

        public object GetDynamicFieldValue(string p0)
        {
            return base.GetDynamicFieldValue(p0);
        }

        public void SetDynamicFieldValue(string p0, object oldDTO)
        {
            base.SetDynamicFieldValue(p0, oldDTO);
        }

        public void SetFieldValue(string p0, object p1)
        {
            base.SetFieldValue(p0, p1);
        }

        public object GetFieldValue(string p0)
        {
            return base.GetFieldValue(p0);
        }

        /// <summary>
        /// Fills the head's order, sale order, work shop, partner, inventory and customer from the lines: each takes the
        /// value that every kept line holds, and none where the lines differ.
        /// </summary>
        public void SetHeadInfoByDetails()
        {
            List<ManufactureReportDetailDTO> lines = (ManufactureReportDetails ?? new List<ManufactureReportDetailDTO>())
                .FindAll(d => d.Status != Ufida.T.EAP.Domains.DTOStatus.Deleted && d.Status != Ufida.T.EAP.Domains.DTOStatus.Delete);
            foreach (string field in new[] { "ManufactureOrderId", "ManufactureOrderCode", "SaleOrderId", "SaleOrderCode", "IdWorkShop", "WorkShop",
                "IdPartner", "Partner", "Idinventory", "Inventory", "Idcustomer", "Customer" })
            {
                object common = lines.Count > 0 ? lines[0].GetFieldValue(field) : null;
                base.SetFieldValue(field, lines.TrueForAll(d => Equals(d.GetFieldValue(field), common)) ? common : null);
            }
        }

        public object CloneHead()
        {
            throw new NotImplementedException();
        }
    }
}
