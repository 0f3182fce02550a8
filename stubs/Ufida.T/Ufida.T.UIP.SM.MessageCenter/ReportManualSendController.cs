// Stand-in for Ufida.T.UIP.SM.MessageCenter.ReportManualSendController, which no part holds: the base of the page that
// mails a report by hand, an RWS page. Run builds the grid of the receivers in the page's grid container. The lookup of
// a rule saved earlier is not rebuilt: each send starts a new rule (CurrentDTO stays null).

namespace Ufida.T.UIP.SM.MessageCenter
{
    public class ReportManualSendController : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>The grid of the receivers, as the browser posts its rows.</summary>
        protected Ufida.T.EAP.WebController.GridHelper gh;

        public string IdMessageRule { get; set; }
        public Ufida.T.SM.MessageCenter.DTO.ReportManualSendRuleDTO CurrentDTO { get; set; }
        public global::Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlInputButton SendTimeControl { get; set; }

        public void Run(object page, object p1)
        {
            gh = new Ufida.T.EAP.WebController.GridHelper(((IMessageCenterControl)this).GridContainer, "MessageReceiversTable");
            gh.LoadTableInfo();
        }
    }
}
