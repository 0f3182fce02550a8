// Stand-in for the namespace Ufida.T.EAP.QueryExt.Query.Dimension, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.QueryExt.Query.Dimension
{
    internal static class NamespaceAnchor
    {
    }
}
