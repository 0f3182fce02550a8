// Stand-in for Ufida.T.SA.DTO.SCMCheckVchUserDefItem, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckVchUserDefItem
    {
        public IEnumerable<System.Exception> CheckVchUserDefItem(object currentDTO, Ufida.T.EAP.SystemObject.VoucherInfo voucherInfo)
        {
            throw new NotImplementedException();
        }
    }
}
