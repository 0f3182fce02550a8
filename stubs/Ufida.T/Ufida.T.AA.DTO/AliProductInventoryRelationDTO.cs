// Stand-in for Ufida.T.AA.DTO.AliProductInventoryRelationDTO, which no part holds: written from its callers.

namespace Ufida.T.AA.DTO
{
    public class AliProductInventoryRelationDTO
    {
    }
}
