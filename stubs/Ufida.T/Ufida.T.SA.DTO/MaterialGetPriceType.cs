// Stand-in for Ufida.T.SA.DTO.MaterialGetPriceType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MaterialGetPriceType
    {
        public static dynamic ConsultCost { get; set; }
        public static dynamic LastCost { get; set; }
    }
}
