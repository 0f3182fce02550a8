// Stand-in for Ufida.T.SA.DTO.SaleDeliveryBusinessType, which no part holds: the sales business types that the files
// name, as business types: a common sale (code 15) and a return (16), the two that 006's SaleDeliveryCheck accepts.
using System;

namespace Ufida.T.SA.DTO
{
    public class SaleDeliveryBusinessType
    {
        public static dynamic Return { get; set; } = new Ufida.T.AA.DTO.BusiTypeDTO { ID = "16", Code = "16", Name = "Return" };
        public static dynamic Common { get; set; } = new Ufida.T.AA.DTO.BusiTypeDTO { ID = "15", Code = "15", Name = "Common" };
    }
}
