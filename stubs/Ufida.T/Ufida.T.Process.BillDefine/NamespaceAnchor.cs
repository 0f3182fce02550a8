// Stand-in for the namespace Ufida.T.Process.BillDefine, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.Process.BillDefine
{
    internal static class NamespaceAnchor
    {
    }
}
