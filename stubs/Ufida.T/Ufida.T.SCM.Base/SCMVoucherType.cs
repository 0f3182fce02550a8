// Stand-in for Ufida.T.SCM.Base.SCMVoucherType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class SCMVoucherType
    {
        public static dynamic GetVoucherType(string p0)
        {
            throw new NotImplementedException();
        }

        public static dynamic SA03 { get; set; }
        public static string SaleOrder_Type_Code { get; set; }
    }
}
