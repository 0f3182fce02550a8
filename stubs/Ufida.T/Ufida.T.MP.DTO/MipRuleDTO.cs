// Stand-in for Ufida.T.MP.DTO.MipRuleDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class MipRuleDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
