// Stand-in for Ufida.T.EAP.Interface.IVoucherService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IVoucherService
    {
        void Caculate(string p0, object praVoucher);

        void DataCheck(string p0, object dto);

        Ufida.T.MP.DTO.TableInfo GetTableInfo(string voucherName, string voucherTableName);
    }
}
