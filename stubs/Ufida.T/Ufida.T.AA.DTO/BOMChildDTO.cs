// Stand-in for Ufida.T.AA.DTO.BOMChildDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class BOMChildDTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic Idinventory { get; set; }
        public Ufida.T.AA.DTO.InventoryDTO Inventory { get; set; }

        public string Idbom { get; set; }
        public string IdchildBOM { get; set; }
        public dynamic ChildBOM { get; set; }
        public decimal? RequiredQuantity { get; set; }
    }
}
