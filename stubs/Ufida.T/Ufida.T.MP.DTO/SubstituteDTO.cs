// Stand-in for Ufida.T.MP.DTO.SubstituteDTO, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public class SubstituteDTO
    {
    }
}
