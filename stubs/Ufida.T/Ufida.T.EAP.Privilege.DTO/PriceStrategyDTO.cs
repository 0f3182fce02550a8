// Stand-in for Ufida.T.EAP.Privilege.DTO.PriceStrategyDTO, which no part holds: written from its callers.

namespace Ufida.T.EAP.Privilege.DTO
{
    public class PriceStrategyDTO
    {
    }
}
