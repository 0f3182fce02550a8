// Stand-in for Ufida.T.AA.DTO.InventoryMutiCodeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    /// <summary>
    /// Holds only auto-properties, with no checks or logic.
    /// </summary>
    public class InventoryMutiCodeDTO
    {
        public dynamic Name { get; set; }
        public dynamic Code { get; set; }

        public string Idinventory { get; set; }
        public string Idcustomer { get; set; }
        public string Idunit { get; set; }
        public dynamic Customer { get; set; }
        public InventoryDTO Inventory { get; set; }
        public UnitDTO Unit { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
    }
}
