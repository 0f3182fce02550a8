// Stand-in for Ufida.T.AA.DTO.FreeItemsAvailableDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class FreeItemsAvailableDTO
    {
        public string Name { get; set; }
        public dynamic IdEnumitem { get; set; }
    }
}
