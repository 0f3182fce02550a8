// Stand-in for Ufida.T.AA.DTO.InventoryClassDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class InventoryClassDTO
    {
        public object Idparent { get; set; }
        public object ID { get; set; }
        public dynamic Name { get; set; }
    }
}
