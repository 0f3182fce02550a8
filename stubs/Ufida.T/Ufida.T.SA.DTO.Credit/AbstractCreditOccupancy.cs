// Stand-in for Ufida.T.SA.DTO.Credit.AbstractCreditOccupancy<T>, which no part holds: the base of each voucher's credit
// occupancy (written from its callers): the variance of a voucher is its customers' entries then its clerks', each with
// the voucher's special amounts added.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO.Credit
{
    public class AbstractCreditOccupancy<T> : ICreditOccupancyOperate
    {
        /// <summary>Whether the variance is to be saved (else only looked at).</summary>
        protected bool IsSave { get; private set; }

        public void SetIsSave(bool isSave)
        {
            IsSave = isSave;
        }

        /// <summary>The credit variance of the operation: by customer, then by clerk.</summary>
        public List<Ufida.T.SA.DTO.CreditOccupancyDTO> GetCreditOccupancyVarianceValue(Ufida.T.EAP.Domains.EnumItem operationType)
        {
            Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> byCustomer = GetCreditValueByCustomer(operationType);
            SpecialCaculateCreditValue(byCustomer, operationType);
            Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> byClerk = GetCreditValueByClerk(operationType);
            SpecialCaculateCreditValue(byClerk, operationType);
            List<Ufida.T.SA.DTO.CreditOccupancyDTO> variance = new List<Ufida.T.SA.DTO.CreditOccupancyDTO>(byCustomer.Values);
            variance.AddRange(byClerk.Values);
            return variance;
        }

        public Ufida.T.EAP.Domains.EnumItem VoucherOperationType { get; set; }
        public bool HasAuditProcess { get; set; }
        public dynamic SCMOperation { get; set; }
        public bool IsInvoiceAccount { get; set; }
        public T OldDTO { get; set; }
        public T CurrentDTO { get; set; }

        /// <summary>The variance by customer: none, where a voucher type does not say.</summary>
        protected virtual Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> GetCreditValueByCustomer(Ufida.T.EAP.Domains.EnumItem operationType)
        {
            return new Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO>();
        }

        /// <summary>The variance by clerk: none, where a voucher type does not say.</summary>
        protected virtual Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> GetCreditValueByClerk(Ufida.T.EAP.Domains.EnumItem operationType)
        {
            return new Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO>();
        }

        /// <summary>The voucher type's own amounts: none, where it does not say.</summary>
        public virtual void SpecialCaculateCreditValue(Dictionary<string, Ufida.T.SA.DTO.CreditOccupancyDTO> creditValue, Ufida.T.EAP.Domains.EnumItem operationType)
        {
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

        /// <summary>What happens to the voucher: created (no old one), deleted (no current one), else updated.</summary>
        public string GetOperationStatus()
        {
            if (OldDTO == null)
            {
                return "CreateOperation";
            }
            return CurrentDTO == null ? "DeleteOperation" : "UpdateOperation";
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
    }
}
