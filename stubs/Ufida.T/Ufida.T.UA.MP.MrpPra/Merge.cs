// Stand-in for Ufida.T.UA.MP.MrpPra.Merge, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra
{
    public class Merge
    {
        public static dynamic MRPMergeVoucherFactory { get; set; }
    }
}
