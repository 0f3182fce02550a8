// Stand-in for Ufida.T.EAP.WebControls.CashierAuditInfoController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class CashierAuditInfoController : Ufida.T.BAP.Web.Base.TongPage
    {
        public object Header { get; set; }

        public dynamic Btn_OK_Click(object ctx)
        {
            throw new NotImplementedException();
        }
    }
}
