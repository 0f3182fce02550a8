// Stand-in for Ufida.T.MB.DTO.FreeItemEntity, which no part holds: written from its callers (SCMMBHelper fills it).

namespace Ufida.T.MB.DTO
{
    public class FreeItemEntity
    {
        public string Name { get; set; }
        public System.Collections.Generic.List<Ufida.T.AA.DTO.FreeItemsAvailableDTO> Values { get; set; }
    }
}
