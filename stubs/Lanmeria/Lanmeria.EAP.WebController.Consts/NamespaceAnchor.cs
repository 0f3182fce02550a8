// Stand-in for the namespace Lanmeria.EAP.WebController.Consts, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Lanmeria.EAP.WebController.Consts
{
    internal static class NamespaceAnchor
    {
    }
}
