// Stand-in for the namespace Ufida.T.CurrentLogin.LoginRedisModel, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.CurrentLogin.LoginRedisModel
{
    internal static class NamespaceAnchor
    {
    }
}
