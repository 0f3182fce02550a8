// Stand-in for the namespace Ufida.T.EAP.Privilege.Exceptions, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Privilege.Exceptions
{
    internal static class NamespaceAnchor
    {
    }
}
