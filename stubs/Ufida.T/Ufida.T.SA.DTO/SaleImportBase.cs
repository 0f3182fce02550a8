// Stand-in for Ufida.T.SA.DTO.SaleImportBase, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SaleImportBase
    {
        public string VoucherTypeCode { get; set; }
        public Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo { get; set; }
        public Ufida.T.EAP.SystemObject.VoucherInfo OrigVoucherInfo { get; set; }

        public void SetVoucherSysInfo(IList<Ufida.T.EAP.Domains.DTO> dtos, Dictionary<string, object> param)
        {
            throw new NotImplementedException();
        }

        public void CompleteAttribute(IList<Ufida.T.EAP.Domains.DTO> dtos)
        {
            throw new NotImplementedException();
        }

        public void VoucherAuditSubmit(SADTO item)
        {
            throw new NotImplementedException();
        }
    }
}
