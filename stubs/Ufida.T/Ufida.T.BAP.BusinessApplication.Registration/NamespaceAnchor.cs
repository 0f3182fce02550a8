// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.Registration, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.Registration
{
    internal static class NamespaceAnchor
    {
    }
}
