// Stand-in for Ufida.T.SA.DTO.SCMCheckPartner, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckPartner
    {
        public SCMCheckPartner()
        {
        }

        public SCMCheckPartner(SADTO dTO, string idVoucherType, string p2)
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckIsnullOrEmpty()
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckIsCustomer()
        {
            throw new NotImplementedException();
        }

        public System.Exception CheckDisable()
        {
            throw new NotImplementedException();
        }
    }
}
