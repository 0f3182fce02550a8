// Stand-in for Ufida.T.AM.Interface.Common.IAMCommonService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AM.Interface.Common
{
    public interface IAMCommonService
    {
        System.Collections.IList GetVoucherInfoAfterVoucher(string[] idArrays, string[] codeArrays, string voucherType, bool p3);
    }
}
