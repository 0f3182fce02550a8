// Stand-in for Ufida.T.UA.MP.MrpPra.MRP.MrpConvertFactory, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.MrpPra.MRP
{
    public class MrpConvertFactory
    {
        public static MrpConvertFactory GetInstance(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.MP.DTO.MRPDTO ConvertFromSourceVoucherDetailIds(Ufida.T.MP.DTO.MRPDTO previousDTO, Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, IList<object> sourceDetailIds, Dictionary<string, object> parameters)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.MP.DTO.MRPDTO ConvertFromSourceVoucherId(Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO sourceVoucherType, object sourceVoucherId, Dictionary<string, object> parameters)
        {
            throw new NotImplementedException();
        }
    }
}
