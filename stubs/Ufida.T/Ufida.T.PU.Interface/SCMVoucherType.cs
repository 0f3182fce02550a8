// Stand-in for Ufida.T.PU.Interface.SCMVoucherType, which no part holds: written from its callers.
using System;

namespace Ufida.T.PU.Interface
{
    public class SCMVoucherType
    {
        public static dynamic SA03 { get; set; }
    }
}
