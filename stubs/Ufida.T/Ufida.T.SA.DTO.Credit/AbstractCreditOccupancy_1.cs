// Stand-in for Ufida.T.SA.DTO.Credit.AbstractCreditOccupancy<T>, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO.Credit
{
    public class AbstractCreditOccupancy<T>
    {
        public Ufida.T.EAP.Domains.EnumItem VoucherOperationType { get; set; }
        public bool HasAuditProcess { get; set; }
        public dynamic SCMOperation { get; set; }
        public bool IsInvoiceAccount { get; set; }
        public T OldDTO { get; set; }
        public T CurrentDTO { get; set; }

        protected virtual Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> GetCreditValueByCustomer(Ufida.T.EAP.Domains.EnumItem operationType)
        {
            throw new NotImplementedException();
        }

        protected virtual Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> GetCreditValueByClerk(Ufida.T.EAP.Domains.EnumItem operationType)
        {
            throw new NotImplementedException();
        }

        public virtual void SpecialCaculateCreditValue(Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> creditValue, Ufida.T.EAP.Domains.EnumItem operationType)
        {
            throw new NotImplementedException();
        }

        public string GetUpdateStatus(T dto)
        {
            throw new NotImplementedException();
        }

        public bool IsConsiderOccupancy(T dto)
        {
            throw new NotImplementedException();
        }

        public decimal? GetChangedQuantityForOrderUnOutVariance(Ufida.T.SA.DTO.SaleOrderDetailDTO saleOrderDetail, decimal? currentDalNegativeQuantity)
        {
            throw new NotImplementedException();
        }

        public string GetOperationStatus()
        {
            throw new NotImplementedException();
        }

        public void SetCreditDTOVariance(Ufida.T.SA.DTO.CreditOccupancyDTO creditOccupancyDTO, object zero, object outUnSettleAmount, object prereceiveAmount, object advancesReceiveAmount, string creditCaculateOccasion, bool flag)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, decimal?> GetOrderUnoutMistakeInfoByCustomer(Ufida.T.EAP.Domains.EnumItem operationType, Dictionary<string, Ufida.T.SA.DTO.SaleOrderDetailDTO> dicSourceOrderDetailInfo, Dictionary<string, decimal?> dicOrderDalQuantity)
        {
            throw new NotImplementedException();
        }

        public Dictionary<string, decimal?> GetOrderUnoutMistakeInfoByClerk(Ufida.T.EAP.Domains.EnumItem operationType, Dictionary<string, Ufida.T.SA.DTO.SaleOrderDetailDTO> dicSourceOrderDetailInfo, Dictionary<string, decimal?> dicOrderDalQuantity)
        {
            throw new NotImplementedException();
        }

        public decimal? GetChangedAmountForLaborCostOrderUnOutVariance(Ufida.T.SA.DTO.SaleOrderDetailDTO saleOrderDetail, string operationStatus, decimal? nCurrentNegativeQty, object code)
        {
            throw new NotImplementedException();
        }

        public decimal? ConvertQuantityToSource(object unit, object unit2, decimal? quantity)
        {
            throw new NotImplementedException();
        }

        public decimal? ConvertQuantityToSource(Ufida.T.AA.DTO.UnitDTO unit, object unit2, object quantity)
        {
            throw new NotImplementedException();
        }
    }
}
