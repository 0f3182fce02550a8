// Stand-in for the namespace Ufida.T.BAP.BusinessApplication.Workflow, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.BusinessApplication.Workflow
{
    internal static class NamespaceAnchor
    {
    }
}
