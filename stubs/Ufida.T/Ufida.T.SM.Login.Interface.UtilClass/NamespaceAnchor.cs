// Stand-in for the namespace Ufida.T.SM.Login.Interface.UtilClass, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Login.Interface.UtilClass
{
    internal static class NamespaceAnchor
    {
    }
}
