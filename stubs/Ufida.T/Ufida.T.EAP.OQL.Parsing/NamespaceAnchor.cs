// Stand-in for the namespace Ufida.T.EAP.OQL.Parsing, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OQL.Parsing
{
    internal static class NamespaceAnchor
    {
    }
}
