// Stand-in for the namespace Ufida.T.SM.FC.Interface.PeriodBeginSync, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.SM.FC.Interface.PeriodBeginSync
{
    internal static class NamespaceAnchor
    {
    }
}
