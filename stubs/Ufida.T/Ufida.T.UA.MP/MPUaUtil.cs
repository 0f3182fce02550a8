// Stand-in for Ufida.T.UA.MP.MPUaUtil, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP
{
    public class MPUaUtil
    {
        public static object GetBomFromDictionary(Dictionary<object, object> bomDictionary, Ufida.T.MP.DTO.ManufactureOrderDetailDTO manufactureOrderDetailDTO, string p2)
        {
            throw new NotImplementedException();
        }

        public static Ufida.T.AA.DTO.BOMDTO GetBomByInventoryAndMustInputFreeitem(Ufida.T.MP.DTO.ManufactureOrderDetailDTO manufactureOrderDetailDTO)
        {
            throw new NotImplementedException();
        }

        public static void SetBomDictionary(ref Dictionary<object, object> bomDictionary, Ufida.T.MP.DTO.ManufactureOrderDetailDTO detail, Ufida.T.AA.DTO.BOMDTO bom, string p3)
        {
            throw new NotImplementedException();
        }

        public static string GetInventoryUnitType(object inventory)
        {
            throw new NotImplementedException();
        }
    }
}
