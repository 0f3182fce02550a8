// Stand-in for the namespace Ufida.T.EAP.DataImportExport.Util, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.DataImportExport.Util
{
    internal static class NamespaceAnchor
    {
    }
}
