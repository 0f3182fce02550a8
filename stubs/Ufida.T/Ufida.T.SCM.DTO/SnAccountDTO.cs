// Stand-in for Ufida.T.SCM.DTO.SnAccountDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

using Ufida.T.MP.DTO;

namespace Ufida.T.SCM.DTO
{
    public class SnAccountDTO
    {
        public List<SnAccountDetailDTO> SnAccountDetails { get; set; }

        public void SetDynamicFieldValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
