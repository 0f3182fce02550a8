// Stand-in for Ufida.T.AA.DTO.InvBarCodeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class InvBarCodeDTO
    {
        public object IdinventoryDTO { get; set; }
        public object Idunit { get; set; }
    }
}
