// Stand-in for Ufida.T.MP.DTO.PraPurchaseSuggestionDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class PraPurchaseSuggestionDTO : Ufida.T.EAP.Domains.DTO
    {
    }
}
