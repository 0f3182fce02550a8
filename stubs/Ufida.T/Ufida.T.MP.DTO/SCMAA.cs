// Stand-in for Ufida.T.MP.DTO.SCMAA, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SCMAA
    {
        public static BusiTypeDTO GetBusiTypeByID(object idBusiType)
        {
            throw new NotImplementedException();
        }

        public static BusiTypeDTO GetBusiTypeByCode(string p0)
        {
            throw new NotImplementedException();
        }

        public static decimal? GetUnitExchangeRate(Ufida.T.AA.DTO.InventoryDTO inventoryDTO, string mipMutiSourceRelationDTOUint)
        {
            throw new NotImplementedException();
        }
    }
}
