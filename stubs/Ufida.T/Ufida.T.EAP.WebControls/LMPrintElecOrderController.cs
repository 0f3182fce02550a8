// Stand-in for Ufida.T.EAP.WebControls.LMPrintElecOrderController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.WebControls
{
    public class LMPrintElecOrderController
    {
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

        public void AddControls(global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden requestData, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden dataSign, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden eBusinessID, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden dataSign2, global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputHidden isPreview)
        {
            throw new NotImplementedException();
        }

        public void InitWebValue()
        {
            throw new NotImplementedException();
        }
    }
}
