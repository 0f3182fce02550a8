// Stand-in for the namespace Ufida.T.TUFO.FormReport.DALFactory, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.TUFO.FormReport.DALFactory
{
    internal static class NamespaceAnchor
    {
    }
}
