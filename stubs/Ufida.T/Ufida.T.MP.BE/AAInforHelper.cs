// Stand-in for Ufida.T.MP.BE.AAInforHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.BE
{
    public class AAInforHelper
    {
        public static Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO GetVoucherTypeExt(string p0)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.BusiTypeDTO GetBusiTypeExt(string p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic GetInventoryUnitType(object unit)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.BusiTypeDTO GetBusiType(string idbusinessType)
        {
            throw new NotImplementedException();
        }
    }
}
