// Stand-in for the namespace Ufida.T.EAP.Domains.Log, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Domains.Log
{
    internal static class NamespaceAnchor
    {
    }
}
