// Stand-in for the namespace Ufida.T.SM.Interface.MultiCompany, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.Interface.MultiCompany
{
    internal static class NamespaceAnchor
    {
    }
}
