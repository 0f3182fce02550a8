// Stand-in for Ufida.T.UA.MP.MrpPra.Split, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra
{
    public class Split
    {
        public static dynamic MRPSplitVoucherFactory { get; set; }
    }
}
