// Stand-in for the namespace Ufida.T.EAP.OQL.Parsing.AST, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OQL.Parsing.AST
{
    internal static class NamespaceAnchor
    {
    }
}
