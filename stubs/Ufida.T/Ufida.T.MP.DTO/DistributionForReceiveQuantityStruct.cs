// Stand-in for Ufida.T.MP.DTO.DistributionForReceiveQuantityStruct, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class DistributionForReceiveQuantityStruct
    {
    }
}
