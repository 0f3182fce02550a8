// Stand-in for Ufida.T.AM.DTO.AssetUniqueCodeSettingDTO, which no part holds: written from its callers.

namespace Ufida.T.AM.DTO
{
    public class AssetUniqueCodeSettingDTO
    {
    }
}
