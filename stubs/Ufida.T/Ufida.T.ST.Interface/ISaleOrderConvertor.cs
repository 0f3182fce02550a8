// Stand-in for Ufida.T.ST.Interface.ISaleOrderConvertor, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface ISaleOrderConvertor
    {
        Ufida.T.SA.DTO.SaleOrderDTO ConvertFromDetail(Ufida.T.SA.DTO.SaleOrderDTO dto, IList<object> ids2);

        Ufida.T.SA.DTO.SaleOrderDTO Convert(object sourceVoucherID);

        Ufida.T.SA.DTO.SaleOrderDTO CollaborateFromSourceId(object sourceVoucherId);

        void UpdateCollaborateData(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, object idCollaborateUpVoucher, object collaborteToDraft, string sourceTs);

        void UpdateCollaborateData(object p0, object idCollaborateUpVoucher, object p2);
    }
}
