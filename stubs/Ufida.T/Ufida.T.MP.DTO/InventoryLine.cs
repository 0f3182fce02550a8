// Stand-in for Ufida.T.MP.DTO.InventoryLine, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class InventoryLine
    {
        public string InventoryName { get; set; }
        public List<Sku> Skus { get; set; }
        public string InventoryCode { get; set; }
    }
}
