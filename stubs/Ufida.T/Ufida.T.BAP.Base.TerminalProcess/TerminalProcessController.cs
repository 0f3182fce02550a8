// Stand-in for Ufida.T.BAP.Base.TerminalProcess.TerminalProcessController, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.BAP.Base.TerminalProcess
{
    public class TerminalProcessController : System.Web.UI.UserControl
    {
        public dynamic Response { get; set; }
        public dynamic Form { get; set; }
        public Dictionary<string, dynamic> ViewState { get; set; }
        public bool IsPostBack { get; set; }
        public System.Web.IHttpHandler Page { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        protected virtual void OnPreRender(EventArgs e)
        {
            throw new NotImplementedException();
        }

        public string GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object isOpenGLWinHidden)
        {
            throw new NotImplementedException();
        }

        public dynamic GetExceptionMessgeByCodes(object validateErrorCodes)
        {
            throw new NotImplementedException();
        }

        public dynamic GetExceptionMessgeByMessages(object validateErrorMessages)
        {
            throw new NotImplementedException();
        }
    }
}
