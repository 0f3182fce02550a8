// Stand-in for Ufida.T.EAP.WebControls.PendingBizElement, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class PendingBizElement
    {
        public dynamic Code { get; set; }
        public string Name { get; set; }

        /// <summary>The code of the business (voucher type) that it waits on.</summary>
        public string BizCode { get; set; }
    }
}
