// Stand-in for Ufida.T.SA.DTO.SCMCheckMember, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckMember
    {
        public SCMCheckMember()
        {
        }

        public SCMCheckMember(Ufida.T.EAP.Domains.DTO dTO, string idVoucherType, string p2)
        {
            throw new NotImplementedException();
        }

        public List<dynamic> CheckMemberAll()
        {
            throw new NotImplementedException();
        }
    }
}
