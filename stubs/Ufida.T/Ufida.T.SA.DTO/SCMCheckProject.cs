// Stand-in for Ufida.T.SA.DTO.SCMCheckProject, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckProject
    {
        public SCMCheckProject()
        {
        }

        public SCMCheckProject(object item, string idVoucherType, string p2)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.ErrorInfo.BusinessException CheckIsnullOrEmpty()
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckDisable()
        {
            throw new NotImplementedException();
        }
    }
}
