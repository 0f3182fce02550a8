// Stand-in for Ufida.T.SA.DTO.DTOForWF, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.SA.DTO
{
    public class DTOForWF
    {
        public DataRow ByPassParam { get; set; }
    }
}
