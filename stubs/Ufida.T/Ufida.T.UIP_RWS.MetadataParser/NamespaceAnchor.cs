// Stand-in for the namespace Ufida.T.UIP_RWS.MetadataParser, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.UIP_RWS.MetadataParser
{
    internal static class NamespaceAnchor
    {
    }
}
