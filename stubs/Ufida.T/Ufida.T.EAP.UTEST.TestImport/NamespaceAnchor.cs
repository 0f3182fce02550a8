// Stand-in for the namespace Ufida.T.EAP.UTEST.TestImport, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.UTEST.TestImport
{
    internal static class NamespaceAnchor
    {
    }
}
