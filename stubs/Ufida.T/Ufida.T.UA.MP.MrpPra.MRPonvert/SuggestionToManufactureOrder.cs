// Stand-in for Ufida.T.UA.MP.MrpPra.MRPonvert.SuggestionToManufactureOrder, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.MrpPra.MRPonvert
{
    public class SuggestionToManufactureOrder
    {
        public Ufida.T.MP.DTO.ManufactureOrderDTO Convert(List<Ufida.T.MP.DTO.MRPSuggestionDTO> p0)
        {
            throw new NotImplementedException();
        }
    }
}
