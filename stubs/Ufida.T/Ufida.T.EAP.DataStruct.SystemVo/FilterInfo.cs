// Stand-in for Ufida.T.EAP.DataStruct.SystemVo.FilterInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.SystemVo
{
    public class FilterInfo
    {
        public static void FilterParameter(object strVoucherName)
        {
            throw new NotImplementedException();
        }
    }
}
