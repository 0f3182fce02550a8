// Stand-in for Ufida.T.SCM.Base.SCMCheckDepartment, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMCheckDepartment
    {
        public SCMCheckDepartment()
        {
        }

        public SCMCheckDepartment(Ufida.T.SA.DTO.SADTO dTO, string idVoucherType, string p2)
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckIsnullOrEmpty()
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckDisable()
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckIsEndNode()
        {
            throw new NotImplementedException();
        }
    }
}
