// Stand-in for Ufida.T.SA.DTO.APIResultDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class APIResultDTO
    {
        public dynamic AddCode(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
