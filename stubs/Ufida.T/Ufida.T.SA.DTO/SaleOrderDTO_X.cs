// Stand-in for Ufida.T.SA.DTO.SaleOrderDTO_X, which no part holds: the helpers that its callers import statically.

namespace Ufida.T.SA.DTO
{
    public static class SaleOrderDTO_X
    {
    }
}
