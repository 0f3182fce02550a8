// Stand-in for Ufida.T.SA.DTO.SaleOrderExternalVoucherImport, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderExternalVoucherImport
    {
        public SaleOrderExternalVoucherImport()
        {
        }

        public SaleOrderExternalVoucherImport(Dictionary<string, object> param, Ufida.T.SA.BP.AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, SaleOrderDTO, SaleOrderDetailDTO> p1)
        {
            throw new NotImplementedException();
        }

        public bool IsAutoAudit { get; set; }

        public void BeforeCreate(SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public bool IsRepeatCreateAfterCreate(string externalCode)
        {
            throw new NotImplementedException();
        }
    }
}
