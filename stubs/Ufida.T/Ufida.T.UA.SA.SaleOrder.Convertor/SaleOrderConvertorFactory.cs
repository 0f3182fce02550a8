// Stand-in for Ufida.T.UA.SA.SaleOrder.Convertor.SaleOrderConvertorFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.SA.SaleOrder.Convertor
{
    public class SaleOrderConvertorFactory
    {
        /// <summary>The convertor that makes a sale order from a voucher of the source type. Of the vouchers that a sale order
        /// is made from, this program keeps only sale orders (SA_SaleOrder); the others (sale quotations, other organs'
        /// purchase orders, stock sales reports, distributors' orders) are refused with SaleOrder_SourceNotKept (this
        /// stand-in's code) and the type's code.</summary>
        public static Ufida.T.ST.Interface.ISaleOrderConvertor GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType)
        {
            string code = sourceVoucherType == null ? null : sourceVoucherType.Code ?? Convert.ToString(((Ufida.T.EAP.Domains.DTO)sourceVoucherType).Code);
            if (code == Convert.ToString(Ufida.T.SA.DTO.VoucherType.SaleOrder.Code))
            {
                return new SaleOrderFromSaleOrderConvertor(sourceVoucherType);
            }
            throw new Ufida.T.EAP.ErrorInfo.BusinessException("SaleOrder_SourceNotKept", code);
        }
    }
}
