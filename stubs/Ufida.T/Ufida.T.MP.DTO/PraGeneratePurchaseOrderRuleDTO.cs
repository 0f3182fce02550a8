// Stand-in for Ufida.T.MP.DTO.PraGeneratePurchaseOrderRuleDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class PraGeneratePurchaseOrderRuleDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
