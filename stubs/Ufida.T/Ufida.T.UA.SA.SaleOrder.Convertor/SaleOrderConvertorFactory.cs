// Stand-in for Ufida.T.UA.SA.SaleOrder.Convertor.SaleOrderConvertorFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.SA.SaleOrder.Convertor
{
    public class SaleOrderConvertorFactory
    {
        public static Ufida.T.ST.Interface.ISaleOrderConvertor GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType)
        {
            throw new NotImplementedException();
        }
    }
}
