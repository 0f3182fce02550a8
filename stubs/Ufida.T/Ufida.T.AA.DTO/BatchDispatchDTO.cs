// Stand-in for Ufida.T.AA.DTO.BatchDispatchDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class BatchDispatchDTO
    {
        public string Batch { get; set; }
        public dynamic Warehouse { get; set; }
        public dynamic Inventory { get; set; }
        public dynamic IdWarehouse { get; set; }
    }
}
