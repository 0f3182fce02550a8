// Stand-in for Ufida.T.AA.FI.DTO.AssetPropDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.FI.DTO
{
    public class AssetPropDTO
    {
        public dynamic ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
