// Stand-in for Ufida.T.AM.DTO.AssetUniqueCodeSettingDTO: one field that may make up an asset's unique code, as the
// settings grid sends it back (its order, name, caption and whether it is chosen).
namespace Ufida.T.AM.DTO
{
    public class AssetUniqueCodeSettingDTO
    {
        public string Order { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public bool IsSelected { get; set; }
    }
}
