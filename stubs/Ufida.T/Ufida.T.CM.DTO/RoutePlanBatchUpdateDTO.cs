// Stand-in for Ufida.T.CM.DTO.RoutePlanBatchUpdateDTO, which no part holds: written from its callers.

namespace Ufida.T.CM.DTO
{
    public class RoutePlanBatchUpdateDTO
    {
    }
}
