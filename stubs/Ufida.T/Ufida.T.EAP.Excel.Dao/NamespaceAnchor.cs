// Stand-in for the namespace Ufida.T.EAP.Excel.Dao, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Excel.Dao
{
    internal static class NamespaceAnchor
    {
    }
}
