// Stand-in for the sales option service (ISaleOptionService), which no part holds: the sales options, read from the
// account set's options (SA), and the signed-in user's ID and login date.
using System;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SA.Interface
{
    public class SaleOptionService : ISaleOptionService
    {
        /// <summary>Whether vouchers of the type wait for an audit.</summary>
        public bool NeedAudit(string voucherTypeCode)
        {
            return Ufida.T.SA.BE.SaleOption.NeedAudit(voucherTypeCode);
        }

        public Ufida.T.AA.DTO.InventoryMutiCodeDTO GetCustomerInventoryCodeDTO(string strIdcustomer, string strIdinventory, string strIdunit, string strPropName)
        {
            throw new NotImplementedException();
        }

        /// <summary>Whether receivables are booked by the delivery (the SA option IsAmountBySaleDelivery).</summary>
        public bool IsAmountBySaleDelivery()
        {
            return Ufida.T.SA.BE.SaleOption.IsAmountBySaleDelivery();
        }

        public dynamic GetRecivingMaturity(object hostDTO)
        {
            throw new NotImplementedException();
        }

        public dynamic GetUserID()
        {
            return TPContext.Current.User.UserID;
        }

        /// <summary>Whether the sale price history is read from deliveries rather than invoices (the SA option
        /// SAPriceQueryFromSaleDelivery is 1 or true).</summary>
        public bool IsSAPriceQueryFromSaleDelivery()
        {
            return Ufida.T.SCM.Base.SCMOption.GetBoolAccValue("SA", "SAPriceQueryFromSaleDelivery");
        }

        public dynamic GetLoginDate()
        {
            return TPContext.Current.User.LoginDate;
        }
    }
}
