// Stand-in for the namespace Ufida.T.SCM.SCM_BE.FMSAdapters, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SCM.SCM_BE.FMSAdapters
{
    internal static class NamespaceAnchor
    {
    }
}
