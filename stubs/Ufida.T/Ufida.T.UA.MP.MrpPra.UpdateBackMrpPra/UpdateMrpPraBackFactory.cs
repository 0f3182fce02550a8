// Stand-in for Ufida.T.UA.MP.MrpPra.UpdateBackMrpPra.UpdateMrpPraBackFactory, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra.UpdateBackMrpPra
{
    public class UpdateMrpPraBackFactory
    {
        public static dynamic Instance { get; set; }
    }
}
