// Stand-in for Ufida.T.EAP.WebControls.CashierAuditInfoController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class CashierAuditInfoController
    {
        public object Header { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object tongGrid1)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }

        public dynamic Btn_OK_Click(object ctx)
        {
            throw new NotImplementedException();
        }
    }
}
