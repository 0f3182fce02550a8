// Stand-in for Ufida.T.SA.DTO.SCMWMS, which no part holds: hands vouchers to an outside warehouse system (WMS); none is
// connected here, so there is nothing to hand them to.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMWMS
    {
        public void ExecuteWMSOpt(SaleOrderDTO saleOrderDTO, string p1, string p2)
        {
        }

        public void ExecuteWMSOpt(SaleOrderDTO saleOrderDTO, Ufida.T.EAP.Domains.EnumItem saleOrder, Ufida.T.EAP.Domains.EnumItem delete)
        {
        }
    }
}
