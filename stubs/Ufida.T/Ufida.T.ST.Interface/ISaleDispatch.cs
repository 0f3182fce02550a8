// Stand-in for Ufida.T.ST.Interface.ISaleDispatch, which no part holds: written from its callers.
using System;

namespace Ufida.T.ST.Interface
{
    public interface ISaleDispatch
    {
        System.Collections.IList FindDetailList(string fields, string conditionWhereSql);

        void UpdateBackDistributionSaleVoucherInfo(object partCodes, Ufida.T.SA.DTO.DistributionUpdateBackVoucherEntity distributionInfo);

        System.Collections.IList FindBySourceId(object iD, string p1);

        void DeleteDraftBySourceVoucher(object saleDeliveryDTO);

        void AutoDelete(object saleDeliveryOldDTO);

        dynamic FindByIdNoAuth(object iD);

        void Audit(object rdDTO);

        void GenerateSaleDispatchFromSaleDeliveryForCyvaRia(object sdList, object p1);

        void BatchDeleteSaleDispatchVoucher(object dtolist);
    }
}
