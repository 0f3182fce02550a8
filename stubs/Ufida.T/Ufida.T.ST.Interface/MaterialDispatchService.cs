// Stand-in for the stock module's material dispatch service (IMaterialDispatch), which no part holds: the material
// dispatches (ST_RDRecord of voucher type ST1022, out) that a manufacture order made from a sale delivery generates, a
// line for each of its material lines, of the material line's quantity (ManufactureOrderGeneratedVouchers).
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.MP.DTO;

namespace Ufida.T.ST.Interface
{
    public class MaterialDispatchService : IMaterialDispatch
    {
        /// <summary>A dispatch of each order's material lines, of the business type of the code given.</summary>
        public void GenerateMaterialDispatchFromManufactureForCyvaRia(IList<ManufactureOrderDTO> list, string p1, object p2)
        {
            ManufactureOrderGeneratedVouchers.Create(list, "ST1022", 0, p1, detail => (detail.ManufactureOrderMaterialDetails ?? new List<ManufactureOrderMaterialDetailDTO>()).Cast<Ufida.T.EAP.Domains.DTO>());
        }

        public void BatchDeleteMaterialDispatchVoucher(IList<ManufactureOrderDTO> list)
        {
            ManufactureOrderGeneratedVouchers.Delete(list, "ST1022");
        }
    }
}
