// Stand-in for Ufida.T.EAP.Aop.UpdateTitleInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class UpdateTitleInfo
    {
        public string VoucherName { get; set; }
        public string DtoName { get; set; }
        public string Title { get; set; }
        public string DTOProp { get; set; }
    }
}
