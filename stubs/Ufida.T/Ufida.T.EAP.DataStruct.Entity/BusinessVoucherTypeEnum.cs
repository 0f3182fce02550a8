// Stand-in for Ufida.T.EAP.DataStruct.Entity.BusinessVoucherTypeEnum, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Entity
{
    public class BusinessVoucherTypeEnum
    {
        public static dynamic SA { get; set; }
        public static dynamic ST { get; set; }
    }
}
