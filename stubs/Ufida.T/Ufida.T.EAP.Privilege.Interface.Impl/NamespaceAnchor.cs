// Stand-in for the namespace Ufida.T.EAP.Privilege.Interface.Impl, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Privilege.Interface.Impl
{
    internal static class NamespaceAnchor
    {
    }
}
