// Stand-in for Ufida.T.AA.DTO.WarehouseDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class WarehouseDTO
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public dynamic ID { get; set; }
        public bool HasPosition { get; set; }
        public bool UnAccounted { get; set; }
    }
}
