// Stand-in for Ufida.T.UA.MP.MrpPra.MRP.MrpSysncReference, which no part holds: written from its callers.

namespace Ufida.T.UA.MP.MrpPra.MRP
{
    public class MrpSysncReference
    {
    }
}
