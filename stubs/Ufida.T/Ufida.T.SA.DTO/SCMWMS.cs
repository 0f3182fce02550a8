// Stand-in for Ufida.T.SA.DTO.SCMWMS, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class SCMWMS
    {
        public void ExecuteWMSOpt(SaleOrderDTO saleOrderDTO, string p1, string p2)
        {
            throw new NotImplementedException();
        }

        public void ExecuteWMSOpt(SaleOrderDTO saleOrderDTO, Ufida.T.EAP.Domains.EnumItem saleOrder, Ufida.T.EAP.Domains.EnumItem delete)
        {
            throw new NotImplementedException();
        }
    }
}
