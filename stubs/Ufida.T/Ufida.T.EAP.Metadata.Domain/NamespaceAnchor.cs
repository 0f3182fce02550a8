// Stand-in for the namespace Ufida.T.EAP.Metadata.Domain, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Metadata.Domain
{
    internal static class NamespaceAnchor
    {
    }
}
