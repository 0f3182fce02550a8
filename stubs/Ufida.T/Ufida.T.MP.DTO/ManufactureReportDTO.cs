// Stand-in for Ufida.T.MP.DTO.ManufactureReportDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class ManufactureReportDTO : Ufida.T.EAP.Domains.DTO
    {
        public List<ManufactureReportDetailDTO> ManufactureReportDetails { get; set; }
        public dynamic BusinessType { get; set; }
        public int ID { get; set; }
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

        public dynamic GetDynamicFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetDynamicFieldValue(string p0, object oldDTO)
        {
            throw new NotImplementedException();
        }

        public void SetFieldValue(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        public dynamic GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }

        public void SetHeadInfoByDetails()
        {
            throw new NotImplementedException();
        }

        public object CloneHead()
        {
            throw new NotImplementedException();
        }
    }
}
