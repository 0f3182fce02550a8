// Stand-in for Ufida.T.AA.DTO.TotalCopyBOMDTO, which no part holds: written from its callers. The BOM copy's head; the
// inventory's fields (Inventory, Inventory_Code, Inventory_Specification) and the BOM's ID are its dynamic fields.
using System;

namespace Ufida.T.AA.DTO
{
    public class TotalCopyBOMDTO : Ufida.T.EAP.Domains.DTO
    {
        public string OldVersion { get; set; }
        public string NewVersion { get; set; }
    }
}
