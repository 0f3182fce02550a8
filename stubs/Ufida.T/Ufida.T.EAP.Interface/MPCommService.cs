// Stand-in for the manufacturing module's common service (IMPComm), which no part holds: hands on to AAInforHelper.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public class MPCommService : IMPComm
    {
        /// <summary>The voucher type of the code, as AAInforHelper.GetVoucherTypeExt reads it.</summary>
        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO GetVoucherTypeExt(string p0)
        {
            return Ufida.T.MP.BE.AAInforHelper.GetVoucherTypeExt(p0);
        }

        public IList<string> GetIdSqlList(List<object> lstVoucher, int p1)
        {
            throw new NotImplementedException();
        }
    }
}
