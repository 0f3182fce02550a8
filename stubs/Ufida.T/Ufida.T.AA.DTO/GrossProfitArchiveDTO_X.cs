// Stand-in for Ufida.T.AA.DTO.GrossProfitArchiveDTO_X, which no part holds: the helpers that its callers import statically.

namespace Ufida.T.AA.DTO
{
    public static class GrossProfitArchiveDTO_X
    {
    }
}
