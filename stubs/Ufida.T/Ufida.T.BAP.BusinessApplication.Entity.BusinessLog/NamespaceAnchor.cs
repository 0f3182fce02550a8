// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.Entity.BusinessLog, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.Entity.BusinessLog
{
    internal static class NamespaceAnchor
    {
    }
}
