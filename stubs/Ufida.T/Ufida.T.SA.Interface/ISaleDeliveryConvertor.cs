// Stand-in for Ufida.T.SA.Interface.ISaleDeliveryConvertor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.Interface
{
    public interface ISaleDeliveryConvertor
    {
        dynamic ConvertFromDetail(object saleInvoiceDTO, IList<object> list);

        dynamic ConvertFromDetail(object saleInvoiceDTO, IList<object> list, bool isDistribution);
    }
}
