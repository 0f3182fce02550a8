// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.Entity.Inspection.Option, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.Entity.Inspection.Option
{
    internal static class NamespaceAnchor
    {
    }
}
