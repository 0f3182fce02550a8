// Stand-in for Ufida.T.BAP.Base.BusinessVoucherTypeEnum, which no part holds: written from its callers.
using System;

namespace Ufida.T.BAP.Base
{
    public class BusinessVoucherTypeEnum
    {
        public static dynamic MP { get; set; }
        public static dynamic SW { get; set; }
    }
}
