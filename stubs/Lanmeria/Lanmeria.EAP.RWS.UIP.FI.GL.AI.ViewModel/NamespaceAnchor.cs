// Stand-in for the namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.ViewModel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.UIP.FI.GL.AI.ViewModel
{
    internal static class NamespaceAnchor
    {
    }
}
