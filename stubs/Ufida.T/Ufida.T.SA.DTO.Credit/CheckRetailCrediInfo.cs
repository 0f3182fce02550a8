// Stand-in for Ufida.T.SA.DTO.Credit.CheckRetailCrediInfo, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO.Credit
{
    public class CheckRetailCrediInfo
    {
        public List<Ufida.T.SA.DTO.ReturnExternalRecord> data { get; set; }
    }
}
