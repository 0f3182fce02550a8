// Stand-in for Ufida.T.MP.DTO.ECAlgConst, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ECAlgConst
    {
        public static int zero { get; set; }
    }
}
