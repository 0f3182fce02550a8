// Stand-in for the namespace Ufida.T.EAP.Dal.NHibernateImpls, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.EAP.Dal.NHibernateImpls
{
    internal static class NamespaceAnchor
    {
    }
}
