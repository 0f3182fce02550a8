// Stand-in for Ufida.T.SA.DTO.EnumUtil, which no part holds: the sales module's handle on the enumeration service,
// which InitEnum sets before a query names enumeration items.
using System;

namespace Ufida.T.SA.DTO
{
    public class EnumUtil
    {
        public static dynamic EnumService { get; set; }

        public static void InitEnum()
        {
            if (EnumService == null)
            {
                EnumService = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>();
            }
        }
    }
}
