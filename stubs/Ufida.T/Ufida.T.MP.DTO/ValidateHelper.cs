// Stand-in for Ufida.T.MP.DTO.ValidateHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ValidateHelper
    {
        public static void CheckVoucherDate(object dto)
        {
            // The accounting periods and their closing are not rebuilt: no period refuses a voucher's date here.
        }

        public static void ValidateInventoryUnitErrorForMaterial(Ufida.T.AA.DTO.InventoryDTO inventory, Ufida.T.AA.DTO.UnitDTO unit, object unit2)
        {
            // Refuses a unit that isn't one of the inventory's: no unit groups are kept here, so every unit passes.
        }
    }
}
