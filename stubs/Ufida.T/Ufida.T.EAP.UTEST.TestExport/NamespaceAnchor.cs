// Stand-in for the namespace Ufida.T.EAP.UTEST.TestExport, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UTEST.TestExport
{
    internal static class NamespaceAnchor
    {
    }
}
