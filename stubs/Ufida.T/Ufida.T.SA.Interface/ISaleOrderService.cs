// Stand-in for Ufida.T.SA.Interface.ISaleOrderService, which no part holds: the sale order service (written from its
// callers), which 006's SaleOrderBP implements.
using System;

namespace Ufida.T.SA.Interface
{
    public interface ISaleOrderService : Ufida.T.EAP.Privilege.Interface.IEntityService<Ufida.T.SA.DTO.SaleOrderDTO>
    {
        Ufida.T.SA.DTO.SaleOrderDetailDTO[] FindDetailList(string strOql, string p1);

        void UpdateBack(Ufida.T.EAP.Domains.DTO newDTO, Ufida.T.EAP.Domains.DTO oldDTO, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO voucherTypeDTO, string operationType);

        void IsExecuted(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        Ufida.T.SA.DTO.SaleOrderDTO FindByCode(string code);

        Ufida.T.EAP.Data.UFTable FindDetailTableForSaleOrderTrack(string selectFields, string whereOql, string orderSqlWithCreateTime, bool isIncludeExecuteComplete, bool isIncludeNotVoucherDetail);

        dynamic FindDetailTableNoID(string colums, string where);

        dynamic FindHeadDTO(object soid);

        void Create(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Update(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Audit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Unaudit(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        void Delete(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO);

        Ufida.T.SA.DTO.SaleOrderDTO FindById(object id);
    }
}
