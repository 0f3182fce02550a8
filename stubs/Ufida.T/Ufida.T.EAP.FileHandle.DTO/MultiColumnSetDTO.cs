// Stand-in for Ufida.T.EAP.FileHandle.DTO.MultiColumnSetDTO, which no part holds: written from its callers.

namespace Ufida.T.EAP.FileHandle.DTO
{
    public class MultiColumnSetDTO
    {
    }
}
