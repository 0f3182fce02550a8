// Stand-in for Ufida.T.EAP.Aop.GetAAData, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class GetAAData
    {
        public static dynamic GetInventoryDTO(object inventoryID)
        {
            throw new NotImplementedException();
        }

        public static int GetBomDepthWithoutPhantom(object p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
