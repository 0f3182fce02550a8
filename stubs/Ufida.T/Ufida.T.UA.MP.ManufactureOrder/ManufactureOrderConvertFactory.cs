// Stand-in for Ufida.T.UA.MP.ManufactureOrder.ManufactureOrderConvertFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.ManufactureOrder
{
    public class ManufactureOrderConvertFactory
    {
        public static Ufida.T.ST.Interface.ITransferToManufactureOrder GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType)
        {
            throw new NotImplementedException();
        }
    }
}
