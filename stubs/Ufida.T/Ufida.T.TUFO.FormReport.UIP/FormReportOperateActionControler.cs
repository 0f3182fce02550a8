// Stand-in for Ufida.T.TUFO.FormReport.UIP.FormReportOperateActionControler, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.UIP
{
    public class FormReportOperateActionControler
    {
        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }
    }
}
