// Stand-in for Ufida.T.MP.DTO.MRPResultHistoryDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class MRPResultHistoryDTO
    {
    }
}
