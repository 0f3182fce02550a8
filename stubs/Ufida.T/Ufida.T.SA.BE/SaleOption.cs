// Stand-in for Ufida.T.SA.BE.SaleOption, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.BE
{
    public class SaleOption
    {
        public static DateTime SystemInuseDate { get; set; }
        public static dynamic IsValidateOrigPrice { get; set; }
        public static dynamic IsValidateUserdefdecm { get; set; }
        public static dynamic OrderUsingQuantityControlTime { get; set; }

        /// <summary>The credit that the occupancy takes up, as the credit check's SQL adds it (CreditOccupancyBP's
        /// GetCreditOccupationVarianceValue): the amounts of the items that the credit options count, as saved or as audited,
        /// less the pre-receipts and expenses; nought where there is no occupancy.</summary>
        public static decimal? GetCreditValue(Ufida.T.SA.DTO.CreditOccupancyDTO p0, bool isControlBySave)
        {
            if (p0 == null) return 0;
            Func<decimal?, decimal?, decimal> item = (saved, audited) => (isControlBySave ? saved : audited).GetValueOrDefault();
            decimal value = 0;
            if (Ufida.T.SCM.Base.SCMCredit.IsOrderedButNoSend) value += item(p0.OrderUnOutAmount, p0.OrderUnOutAmountForAudit);
            if (Ufida.T.SCM.Base.SCMCredit.IsSendedButNoBalance) value += item(p0.OutUnSettleAmount, p0.OutUnSettleAmountForAudit);
            if (Ufida.T.SCM.Base.SCMCredit.IsReceivableAccount) value += item(p0.SaleSettleAmount, p0.SaleSettleAmountForAudit);
            if (Ufida.T.SCM.Base.SCMCredit.IsRevenueBill) value += item(p0.IncomeUnSettleAmount, p0.IncomeUnSettleAmountForAudit);
            if (Ufida.T.SCM.Base.SCMCredit.IsPrepay) value -= item(p0.ReceiveUnCancelAmount, p0.ReceiveUnCancelAmountForAudit);
            if (Ufida.T.SCM.Base.SCMCredit.IsExpenseBill) value -= item(p0.ExpenseSettleAmount, p0.ExpenseSettleAmountForAudit);
            if (Ufida.T.SCM.Base.SCMCredit.IsRetailOrder) value += item(p0.RetailOrderSettleAmount, p0.RetailOrderSettleAmountForAudit);
            return value;
        }

        /// <summary>The account set's sales option of the name; one with no value where none is set.</summary>
        public static Ufida.T.SM.AccountInfo.DTO.AccInformationDTO GetProperty(string sysID, string name)
        {
            return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.AccountOption.Interface.IAccountOptionService>().GetAccountInfo(sysID, name)
                ?? new Ufida.T.SM.AccountInfo.DTO.AccInformationDTO { SysID = sysID, Name = name };
        }

        public static System.Collections.IList GetCustomerInventoryList(string idCustomer, IList<string> idsInvIds, IList<string> idsunitIds, string p3)
        {
            throw new NotImplementedException();
        }

        public static void SyncReferenceProperties(List<Ufida.T.EAP.Domains.DTO> p0, string p1, bool p2)
        {
            throw new NotImplementedException();
        }

        /// <summary>The option whether lines from the online shop connector fall under the lowest price control (off until set).</summary>
        public static bool DSTNeedLowestPriceControl { get; set; }

        public static bool IsDSTNeedLowestPriceControl()
        {
            return DSTNeedLowestPriceControl;
        }

        /// <summary>Whether receivables are booked by the delivery rather than by the invoice (the account option SA IsAmountBySaleDelivery is 1 or true).</summary>
        public static bool IsAmountBySaleDelivery()
        {
            return Ufida.T.SCM.Base.SCMOption.GetBoolAccValue("SA", "IsAmountBySaleDelivery");
        }

        public static bool IsNotNull(object sourceVoucherDetailId)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetRecivingMaturity(Ufida.T.SA.DTO.SaleInvoiceDTO currentDTO)
        {
            throw new NotImplementedException();
        }

        public static void SaveDraft(Ufida.T.SA.DTO.SaleOrderDTO saleOrder)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether vouchers of the type (its code, or the voucher type itself) wait for an audit.</summary>
        public static bool NeedAudit(object voucherType)
        {
            string code = voucherType as string ?? System.Convert.ToString(((dynamic)voucherType).Code);
            return Ufida.T.SCM.Base.SCMOption.IsNeedAudit(code);
        }

        public static void Submit(object saleOrder, Ufida.T.SA.DTO.SaleOrderDTO saleOrder2)
        {
            throw new NotImplementedException();
        }

        public static bool GetBoolAccValue(object sA, object isValidateOrigPrice)
        {
            throw new NotImplementedException();
        }

        public static void SendMessage(string bizCode, object sendToMaker, Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO)
        {
            throw new NotImplementedException();
        }

        public static DateTime GetRecivingMaturity(Ufida.T.SA.DTO.SaleDeliveryDTO currentDTO)
        {
            throw new NotImplementedException();
        }
    }
}
