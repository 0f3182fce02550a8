// Stand-in for Lanmeria.EAP.RWS.Base.ConfigOrgPageBase, which no part holds: written from its callers.
using System;

namespace Lanmeria.EAP.RWS.Base
{
    public class ConfigOrgPageBase : System.Web.UI.Page
    {
        public dynamic ClientScript { get; set; }
        public bool IsAccountManager { get; set; }
        public bool IsPostBack { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public void AddControls(global::Lanmeria.EAP.TSystem.Web.UI.Control[] p0)
        {
            throw new NotImplementedException();
        }

        public string GetRedirectUrl()
        {
            throw new NotImplementedException();
        }

        public DateTime? GetCSPLastConnectTime()
        {
            throw new NotImplementedException();
        }

        public bool CheckCSPAppConnection()
        {
            throw new NotImplementedException();
        }
    }
}
