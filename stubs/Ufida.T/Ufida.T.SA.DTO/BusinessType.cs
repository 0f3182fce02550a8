// Stand-in for Ufida.T.SA.DTO.BusinessType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class BusinessType
    {
        public static dynamic Common { get; set; }
        public static dynamic Return { get; set; }
    }
}
