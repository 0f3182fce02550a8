// Stand-in for Ufida.T.MP.DTO.BusinessContext, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class BusinessContext
    {
        public static dynamic Current { get; set; }
    }
}
