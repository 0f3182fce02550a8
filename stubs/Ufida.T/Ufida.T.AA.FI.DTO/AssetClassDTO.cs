// Stand-in for Ufida.T.AA.FI.DTO.AssetClassDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.FI.DTO
{
    public class AssetClassDTO
    {
        public dynamic AssetProp { get; set; }
        public dynamic ID { get; set; }
        public string Name { get; set; }
        public string ImageFile { get; set; }
        public dynamic CardStyle { get; set; }
    }
}
