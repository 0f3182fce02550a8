// Stand-in for Ufida.T.SA.DTO.BusinessType, which no part holds: written from its callers. The sales business types by the
// IDs that 006 gives them (a common sale 65, as MBSaleDeliveryBP sets with it; a return 66, which reads SA17's rights),
// their codes those of SaleDeliveryBusinessType.
using System;

namespace Ufida.T.SA.DTO
{
    public class BusinessType
    {
        public static dynamic Common { get; set; } = new Ufida.T.AA.DTO.BusiTypeDTO { ID = "65", Code = "15", Name = "Common" };
        public static dynamic Return { get; set; } = new Ufida.T.AA.DTO.BusiTypeDTO { ID = "66", Code = "16", Name = "Return" };
    }
}
