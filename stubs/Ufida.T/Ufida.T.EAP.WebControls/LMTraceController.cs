// Stand-in for Ufida.T.EAP.WebControls.LMTraceController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class LMTraceController : System.Web.UI.UserControl
    {
        public dynamic HelpControl { get; set; }
        public dynamic Form { get; set; }
        public dynamic Response { get; set; }
        public bool IsPostBack { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object lblWljg)
        {
            throw new NotImplementedException();
        }

        public void InitWebValue()
        {
            throw new NotImplementedException();
        }
    }
}
