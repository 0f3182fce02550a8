// Stand-in for Ufida.T.MP.DTO.IAqStruct, which no part holds: written from its callers.

namespace Ufida.T.MP.DTO
{
    public interface IAqStruct
    {
    }
}
