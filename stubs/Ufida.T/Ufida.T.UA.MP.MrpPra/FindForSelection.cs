// Stand-in for Ufida.T.UA.MP.MrpPra.FindForSelection, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra
{
    public class FindForSelection
    {
        public static dynamic MRP { get; set; }
    }
}
