// Stand-in for Ufida.T.SA.DTO.SCMCheckPub, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckPub
    {
        public static string TransCodeToIndex(object code)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.EAP.ErrorInfo.BusinessException CheckDisable(Ufida.T.AA.DTO.SettleStyleDTO settleStyleDTO, string p1, object code)
        {
            throw new NotImplementedException();
        }

        public static IList<System.Exception> MergeErrorList(IList<System.Exception> errList, IList<System.Exception> warnList)
        {
            throw new NotImplementedException();
        }
    }
}
