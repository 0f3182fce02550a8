// Stand-in for Ufida.T.EAP.DataStruct.Context.RegistOrgRetPageBase, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    public class RegistOrgRetPageBase : System.Web.UI.Page
    {
        public dynamic Request { get; set; }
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

        public string GetErrorMsg(string errorCode)
        {
            throw new NotImplementedException();
        }

        public bool CheckConnection()
        {
            throw new NotImplementedException();
        }
    }
}
