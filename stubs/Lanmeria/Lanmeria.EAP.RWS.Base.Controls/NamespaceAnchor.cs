// Stand-in for the namespace Lanmeria.EAP.RWS.Base.Controls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.RWS.Base.Controls
{
    internal static class NamespaceAnchor
    {
    }
}
