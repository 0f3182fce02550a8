// Stand-in for Ufida.T.SA.DTO.SCMCheckEnumField, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckEnumField
    {
        public SCMCheckEnumField()
        {
        }

        public SCMCheckEnumField(SADTO dTO, string idVoucherType, string p2)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<System.Exception> CheckEnumFieldAll()
        {
            throw new NotImplementedException();
        }
    }
}
