// Stand-in for Ufida.T.SCM.DTO.SnAccountDetailDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

using Ufida.T.MP.DTO;

namespace Ufida.T.SCM.DTO
{
    public class SnAccountDetailDTO
    {
        public string SNCode { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic IdSerialNumber { get; set; }
        public List<SnAccountDetailTraceBindDTO> SnAccountDetailTraceBinds { get; set; }
        public dynamic IdWarehouse { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic IdPartner { get; set; }
        public dynamic Partner { get; set; }
        public dynamic IdProject { get; set; }
        public dynamic Project { get; set; }
        public dynamic IdDepartment { get; set; }
        public dynamic Department { get; set; }
        public dynamic IdUnit { get; set; }
        public dynamic Unit { get; set; }
        public dynamic IdUnit2 { get; set; }
        public dynamic Unit2 { get; set; }
        public dynamic IdInventory { get; set; }
        public dynamic Inventory { get; set; }
        public DateTime ProductionDate { get; set; }
        public DateTime ExpiryDate { get; set; }
        public DateTime MadeDate { get; set; }
        public dynamic SerialNumber { get; set; }
        public DataTable MODetailProcessID { get; set; }
        public string LineNo { get; set; }
        public bool IsFirstReport { get; set; }
        public dynamic IdSourceVouchertype { get; set; }
        public DataTable MODetailID { get; set; }
        public DataTable MOID { get; set; }
        public string SerialNumberTs { get; set; }
        public string VNature { get; set; }
        public dynamic Quantity { get; set; }

        public void SetDynamicFieldValue(string p0, bool p1)
        {
            throw new NotImplementedException();
        }

        public dynamic Memo { get; set; }
        public dynamic ReceiveVoucherCode { get; set; }
        public dynamic ReceiveVoucherDetailID { get; set; }
        public dynamic ReceiveVoucherID { get; set; }
        public Ufida.T.AA.DTO.InvLocationDTO InvLocation { get; set; }
        public object VoucherID { get; set; }
    }
}
