// Stand-in for Ufida.T.SA.DTO.CheckComposite, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class CheckComposite
    {
        public static void Check(SADTO dTO, IList<System.Exception> errList)
        {
            throw new NotImplementedException();
        }
    }
}
