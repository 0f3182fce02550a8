// Stand-in for Ufida.T.EAP.Domains.DTOHelper, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Domains
{
    public class DTOHelper
    {
        public static List<DTO> GetChildList(object dto, object parentFieldName)
        {
            throw new NotImplementedException();
        }

        public static void CopyDto(DTO srcDetail, Ufida.T.SA.DTO.SaleDeliveryDetailDTO detail, bool p2)
        {
            throw new NotImplementedException();
        }

        public static void CopyDto(DTO heaDTO, Ufida.T.SA.DTO.SaleDeliveryDTO headSaleVoucher, bool p2)
        {
            throw new NotImplementedException();
        }
    }
}
