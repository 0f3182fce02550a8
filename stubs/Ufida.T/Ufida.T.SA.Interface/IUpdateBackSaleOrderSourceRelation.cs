// Stand-in for Ufida.T.SA.Interface.IUpdateBackSaleOrderSourceRelation, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface IUpdateBackSaleOrderSourceRelation
    {
        void CreateSetSourceRelation(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);
    }
}
