// Stand-in for Ufida.T.EAP.GZQ.UIP.SendInvitationPageBase, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.EAP.GZQ.UIP
{
    public class SendInvitationPageBase : System.Web.UI.Page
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

        public DataTable GetDataSource()
        {
            throw new NotImplementedException();
        }

        public DataTable GetPersonDataSource()
        {
            throw new NotImplementedException();
        }

        public bool CheckConnection()
        {
            throw new NotImplementedException();
        }

        public void Invitation(List<Ufida.T.EAP.Privilege.UserDTO> users, bool isPerson)
        {
            throw new NotImplementedException();
        }
    }
}
