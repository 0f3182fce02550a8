// Stand-in for Ufida.T.EAP.Aop.UserDefineItemInfo, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class UserDefineItemInfo
    {
        public dynamic FieldName { get; set; }
        public string ValueFrom { get; set; }
        public string VoucherIDs { get; set; }

        public bool Visible { get; set; }
        public bool IsDecimal { get; set; }
        public dynamic Precision { get; set; }
        public string Title { get; set; }
    }
}
