// Stand-in for Ufida.T.SM.FC.UIP.FCView, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SM.FC.UIP
{
    public class FCView
    {
        public dynamic BusinessContext { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual Dictionary<string, global::Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            throw new NotImplementedException();
        }

        protected virtual Ufida.T.BAP.Web.Base.IController CreateController()
        {
            throw new NotImplementedException();
        }

        public string GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object pageTitle)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.TSystem.Web.UI.Control FindControl(string controlName)
        {
            throw new NotImplementedException();
        }
    }
}
