// Stand-in for Ufida.T.SA.DTO.SCMPirceControl, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMPirceControl
    {
        public void LowPriceControl(object currentDTO)
        {
            throw new NotImplementedException();
        }
    }
}
