// Stand-in for Ufida.T.UIP.Base.DialogPageBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.UIP.Base
{
    public class DialogPageBase : System.Web.UI.Page
    {
        public dynamic ClientIDMode { get; set; }
        public dynamic Request { get; set; }
        public dynamic Title { get; set; }
        public dynamic Stock_RestartInventoryCosting_AfterBindSearchPlan { get; set; }
        public dynamic ColumnSetHelp { get; set; }
        public dynamic Server { get; set; }
        public string MenuCode { get; set; }
        public string RequestUrl { get; set; }
        public dynamic Page { get; set; }
        public bool IsPostBack { get; set; }
        public dynamic ClientScript { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual void OnLoadComplete(EventArgs e)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }

        public object GetGlobalResourceObject(string p0, string errorCode)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object comboxPanel)
        {
            throw new NotImplementedException();
        }

        public dynamic HelpControl { get; set; }
    }
}
