// Stand-in for Ufida.T.SA.Interface.ISaleOrderService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface ISaleOrderService : Ufida.T.EAP.Privilege.Interface.IEntityService<Ufida.T.SA.DTO.SaleOrderDTO>
    {
        System.Collections.IList FindDetailList(string strOql, string p1);

        void UpdateBack(Ufida.T.MP.DTO.ManufactureOrderDTO newDTO, object preDto, object p2, string p3);

        void IsExecuted(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        Ufida.T.SA.DTO.SaleOrderDTO FindByCode(string code);

        dynamic FindDetailTableForSaleOrderTrack(string selectFields, string whereOql, string orderSqlWithCreateTime, bool isIncludeExecuteComplete, bool isIncludeNotVoucherDetail);

        dynamic FindDetailTableNoID(string colums, string where);

        dynamic FindHeadDTO(object soid);
    }
}
