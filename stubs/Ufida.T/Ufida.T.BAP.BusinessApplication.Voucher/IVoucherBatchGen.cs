// Stand-in for Ufida.T.BAP.BusinessApplication.Voucher.IVoucherBatchGen, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.BusinessApplication.Voucher
{
    public interface IVoucherBatchGen
    {
        Dictionary<string, int> BatchGenVoucherForList(IList<Ufida.T.EAP.Domains.DTO> lstDtos, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO vt);
    }
}
