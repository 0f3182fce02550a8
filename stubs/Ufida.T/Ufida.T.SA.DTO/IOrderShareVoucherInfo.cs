// Stand-in for Ufida.T.SA.DTO.IOrderShareVoucherInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public interface IOrderShareVoucherInfo
    {
        System.Collections.Generic.IList<string> TemplateInfo { set; }

        Ufida.T.SA.DTO.MB.MBState FindInfo(SaleOrderDTO saleOrderDTO);
    }
}
