// Stand-in for Ufida.T.Process.Base.Service.GetServiceAdapter, which no part holds: written from its callers.
using System;

namespace Ufida.T.Process.Base.Service
{
    public class GetServiceAdapter
    {
        public dynamic IEnumService { get { return Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.EAP.Interface.IEnumService>(); } }
        public dynamic OMCommService { get; set; }
        public dynamic IOMPriceStrategy { get; set; }
        public dynamic IDepartmentService { get; set; }
        public dynamic IPersonService { get; set; }
        public dynamic IPartnerService { get; set; }
        public dynamic IWarehouseService { get; set; }
    }
}
