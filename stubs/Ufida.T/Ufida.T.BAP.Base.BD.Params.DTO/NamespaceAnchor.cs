// Stand-in for the namespace Ufida.T.BAP.Base.BD.Params.DTO, which no part holds: an empty anchor, so that the files' using of it compiles.

namespace Ufida.T.BAP.Base.BD.Params.DTO
{
    internal static class NamespaceAnchor
    {
    }
}
