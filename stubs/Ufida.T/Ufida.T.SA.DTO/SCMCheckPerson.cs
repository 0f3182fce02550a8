// Stand-in for Ufida.T.SA.DTO.SCMCheckPerson, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMCheckPerson
    {
        public SCMCheckPerson()
        {
        }

        public SCMCheckPerson(SADTO dTO, string idVoucherType, string p2)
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
    }
}
