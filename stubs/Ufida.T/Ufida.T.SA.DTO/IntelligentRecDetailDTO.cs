// Stand-in for Ufida.T.SA.DTO.IntelligentRecDetailDTO, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class IntelligentRecDetailDTO : Ufida.T.EAP.Domains.DTO
    {
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public DataTable ChangedProperty { get; set; }
        public decimal SaleCount { get; set; }
        public decimal SaleReturnCount { get; set; }
        public int IdCustomer { get; set; }
        public int IdInventory { get; set; }
        public int Idunit { get; set; }
        public bool IsVoucherGenerate { get; set; }
    }
}
