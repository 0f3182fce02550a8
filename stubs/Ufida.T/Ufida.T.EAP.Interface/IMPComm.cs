// Stand-in for Ufida.T.EAP.Interface.IMPComm, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IMPComm
    {
        Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO GetVoucherTypeExt(string p0);

        IList<string> GetIdSqlList(List<object> lstVoucher, int p1);
    }
}
