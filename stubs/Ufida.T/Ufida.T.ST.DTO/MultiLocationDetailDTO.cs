// Stand-in for Ufida.T.ST.DTO.MultiLocationDetailDTO, which no part holds: written from its callers.

namespace Ufida.T.ST.DTO
{
    public class MultiLocationDetailDTO
    {
    }
}
