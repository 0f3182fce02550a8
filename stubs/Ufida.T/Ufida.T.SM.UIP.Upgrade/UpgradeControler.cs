// Stand-in for Ufida.T.SM.UIP.Upgrade.UpgradeControler, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.UIP.Upgrade
{
    public class UpgradeControler : System.Web.UI.UserControl
    {
        public dynamic Request { get; set; }
        public dynamic Response { get; set; }
        public dynamic Title { get; set; }

        /// <summary>The signed-in user; null where none is.</summary>
        public Ufida.T.EAP.DataStruct.Context.UserInfo CurrentUserInfo
        {
            get { return Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo; }
        }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public string GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public string GetDefaultBackupPath(string accnum)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object restoreUpgradeDiv)
        {
            throw new NotImplementedException();
        }

        public void AddJsFile(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
