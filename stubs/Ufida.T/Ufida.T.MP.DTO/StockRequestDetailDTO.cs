// Stand-in for Ufida.T.MP.DTO.StockRequestDetailDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class StockRequestDetailDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
