// Stand-in for the namespace Ufida.T.EAP.Exceptions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}
