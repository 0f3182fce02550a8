// Stand-in for the namespace Ufida.T.EAP.Lock.Sys, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Lock.Sys
{
    internal static class NamespaceAnchor
    {
    }
}
