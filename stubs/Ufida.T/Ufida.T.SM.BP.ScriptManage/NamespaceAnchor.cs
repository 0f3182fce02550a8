// Stand-in for the namespace Ufida.T.SM.BP.ScriptManage, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.BP.ScriptManage
{
    internal static class NamespaceAnchor
    {
    }
}
