// Stand-in for Ufida.T.UIP.SM.MessageCenter.VoucherManualSendController, which no part holds: the base of the page that
// sends a voucher's message by hand, an RWS page. Run reads the query string (the voucher's menu code, its voucher type
// and the print templates' DTO name) and builds the grid of the other receivers in the page's grid container. The
// lookup of a rule saved earlier is not rebuilt: each send starts a new rule (CurrentDTO stays null).
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;

namespace Ufida.T.UIP.SM.MessageCenter
{
    public class VoucherManualSendController : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>The signed-in user, whom the rule belongs to.</summary>
        protected Ufida.T.EAP.DataStruct.Context.UserInfo userInfo;

        /// <summary>The grid of the rule's other receivers, as the browser posts its rows.</summary>
        protected Ufida.T.EAP.WebController.GridHelper gh;

        /// <summary>The DTO name whose print templates the page lists.</summary>
        protected string printTemplateName;

        public string IdSMSTemplate { get; set; }
        public string IdMessageContent { get; set; }
        public string IdGzqSendContent { get; set; }
        public string IdMessageRule { get; set; }
        public string IdMessageType { get; set; }

        /// <summary>The rule's message object: the voucher type's ID (its menu code where none is known).</summary>
        public string IdMessageObject { get; set; }

        public string MenuCode { get; set; }
        public Ufida.T.AA.DTO.VoucherMessageRuleDTO CurrentDTO { get; set; }
        public Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO CurrentVoucherTypeDTO { get; set; }
        public HtmlInputButton SendTimeControl { get; set; }

        public void Run(object page, object p1)
        {
            userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as Ufida.T.EAP.DataStruct.Context.UserInfo;
            MenuCode = Request.QueryString["menuCode"] ?? string.Empty;
            printTemplateName = Request.QueryString["dtoName"] ?? string.Empty;
            var voucherTypes = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.VoucherSetting.Interface.IVoucherTypeService>();
            CurrentVoucherTypeDTO = voucherTypes.FindByCode(MenuCode) as Ufida.T.SM.VoucherSetting.DTO.VoucherTypeDTO;
            IdMessageObject = CurrentVoucherTypeDTO != null && CurrentVoucherTypeDTO.ID != null ? CurrentVoucherTypeDTO.ID.ToString() : MenuCode;
            gh = new Ufida.T.EAP.WebController.GridHelper(((IMessageCenterControl)this).GridContainer, "MessageReceiversTable");
            gh.LoadTableInfo();
        }
    }
}
