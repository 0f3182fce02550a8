// Stand-in for Ufida.T.SA.DTO.QuantityCompositionHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class QuantityCompositionHelper
    {
        public static string GetCompositionQuantity(SaDetailDTO detaildto)
        {
            throw new NotImplementedException();
        }
    }
}
