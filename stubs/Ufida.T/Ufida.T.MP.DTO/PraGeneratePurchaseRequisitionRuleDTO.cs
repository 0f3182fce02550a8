// Stand-in for Ufida.T.MP.DTO.PraGeneratePurchaseRequisitionRuleDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class PraGeneratePurchaseRequisitionRuleDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
