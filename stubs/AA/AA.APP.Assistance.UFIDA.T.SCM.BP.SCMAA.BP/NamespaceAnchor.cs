// Stand-in for the namespace AA.APP.Assistance.UFIDA.T.SCM.BP.SCMAA.BP, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace AA.APP.Assistance.UFIDA.T.SCM.BP.SCMAA.BP
{
    internal static class NamespaceAnchor
    {
    }
}
