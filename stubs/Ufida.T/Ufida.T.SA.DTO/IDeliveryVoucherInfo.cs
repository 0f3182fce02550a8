// Stand-in for Ufida.T.SA.DTO.IDeliveryVoucherInfo, which no part holds: one state of a sale delivery that order sharing shows.
using System;
using System.Collections.Generic;
using Ufida.T.SA.DTO.MB;

namespace Ufida.T.SA.DTO
{
    public interface IDeliveryVoucherInfo
    {
        IList<string> TemplateInfo { set; }

        MBState FindInfo(SaleDeliveryDTO saleDeliveryDTO);
    }
}
