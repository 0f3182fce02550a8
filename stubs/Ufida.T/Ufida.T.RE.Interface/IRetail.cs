// Stand-in for Ufida.T.RE.Interface.IRetail, the retail module's service, which no part holds: written from its callers.
using System;

namespace Ufida.T.RE.Interface
{
    public interface IRetail
    {
        /// <summary>Whether the retail module holds any voucher.</summary>
        bool HasVoucherData();

        string ClearRetailData(DateTime closingDate);
    }
}
