// Stand-in for Ufida.T.MP.DTO.AvailableOptionDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class AvailableOptionDTO : CommonAvailableOptionDTO
    {
    }
}
