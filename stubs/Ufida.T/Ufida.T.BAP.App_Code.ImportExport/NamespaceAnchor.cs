// Stand-in for the namespace Ufida.T.BAP.App_Code.ImportExport, which no part holds: an empty anchor, so that the files' using of it compiles (no code in Ufida.T.BAP.* names an App_Code of its own, so it hides nothing).

namespace Ufida.T.BAP.App_Code.ImportExport
{
    internal static class NamespaceAnchor
    {
    }
}
