// Stand-in for the namespace Ufida.T.EAP.Dal.Dbsession, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Dal.Dbsession
{
    internal static class NamespaceAnchor
    {
    }
}
