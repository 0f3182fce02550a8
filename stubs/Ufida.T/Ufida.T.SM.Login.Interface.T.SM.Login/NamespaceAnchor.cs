// Stand-in for the namespace Ufida.T.SM.Login.Interface.T.SM.Login, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Login.Interface.T.SM.Login
{
    internal static class NamespaceAnchor
    {
    }
}
