// Stand-in for the namespace Ufida.T.EAP.OQL.Api, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.OQL.Api
{
    internal static class NamespaceAnchor
    {
    }
}
