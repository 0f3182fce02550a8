// Stand-in for Ufida.T.ARAP.Interface.IArapExtendPrepay, which no part holds: written from its callers.
using System;

namespace Ufida.T.ARAP.Interface
{
    public interface IArapExtendPrepay
    {
        void UpdateForErrorData(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string p1);

        void Save(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Delete(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void ExtendValidateUpdate(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);
    }
}
