// Stand-in for Ufida.T.UIP.Util.GetAAData, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Util
{
    public class GetAAData
    {
        public static Ufida.T.AA.DTO.UnitDTO GetUnitDTO(string unitID)
        {
            throw new NotImplementedException();
        }
    }
}
