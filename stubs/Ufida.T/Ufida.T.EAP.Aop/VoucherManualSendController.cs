// Stand-in for Ufida.T.EAP.Aop.VoucherManualSendController, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class VoucherManualSendController : System.Web.UI.UserControl
    {
        public string IdSMSTemplate { get; set; }
        public string IdMessageContent { get; set; }
        public string IdGzqSendContent { get; set; }
        public string IdMessageRule { get; set; }
        public object IdMessageObject { get; set; }
        public dynamic Request { get; set; }
        public object Form { get; set; }
        public bool IsPostBack { get; set; }
        public Ufida.T.AA.DTO.VoucherMessageRuleDTO CurrentDTO { get; set; }
        public string IdMessageType { get; set; }
        public dynamic gh { get; set; }
        public dynamic Page { get; set; }
        public string MenuCode { get; set; }
        public dynamic printTemplateName { get; set; }
        public dynamic ClientScript { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton SendTimeControl { get; set; }

        protected virtual void Page_PreLoad()
        {
            throw new NotImplementedException();
        }

        protected virtual void Page_LoadComplete(global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            throw new NotImplementedException();
        }

        public object GetGlobalResourceObject(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(System.Action<dynamic> p0)
        {
            throw new NotImplementedException();
        }

        public void AddControls(object lblShow)
        {
            throw new NotImplementedException();
        }

        public void Run(object page, object p1)
        {
            throw new NotImplementedException();
        }
    }
}
