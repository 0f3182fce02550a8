// Stand-in for Ufida.T.MB.DTO.FreeItemEntity, which no part holds: written from its callers.

namespace Ufida.T.MB.DTO
{
    public class FreeItemEntity
    {
    }
}
