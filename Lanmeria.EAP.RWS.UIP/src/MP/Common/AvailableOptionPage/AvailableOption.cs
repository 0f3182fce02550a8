/*
 * Hosts a dialog page whose controller is picked at run time from the request's Action parameter.
 * Page_PreLoad adds a scrolling container and OK and Cancel buttons whose clicks run client
 * script. CollectControls hands those three controls to the base page under fixed keys.
 * GetController URL-decodes Action and VoucherCode, checks Action's characters, and loads the
 * controller type that Action names under a fixed namespace and assembly. GetControllerContext
 * supplies the context, with this page as its View.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Web;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Config;

namespace Lanmeria.EAP.RWS.UIP.MP.Common.AvailableOptionPage
{
    public class AvailableOption : TongPage
    {
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly Button Ok = new Button() { ID = "Ok", TabIndex = 2002, AccessKey = "O", OnClientClick = "return BtnOKClick();", CssClass = "btn_normal big" };
        private readonly Button Cancel = new Button() { ID = "Cancel", TabIndex = 2004, AccessKey = "C", OnClientClick = "BtnExitClick();return false;", CssClass = "btn_normal big" };

        string _action;
        string voucherCode;

        protected override void Page_PreLoad()
        {
            // The container scrolls and fills its parent, so content taller than the dialog
            // scrolls inside it.
            voucherContainer.AddStyle("overflow: auto; height: 100%;");
            this.AddControls(new Control[] { voucherContainer });
            this.AddControls(new Control[] { Ok });
            this.AddControls(new Control[] { Cancel });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        public string Action {
            get {
                return _action;
            }
            set {
                _action = value;
            }
        }
        public string VoucherCode {
            get {
                return voucherCode;
            }
            set {
                voucherCode = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // These are the raw query values. GetController assigns the same properties from
            // URL-decoded values, so whichever of the two runs later decides what they hold.
            Action = Request["Action"];
            VoucherCode = Request["VoucherCode"];
        }

        protected override ControllerContext GetControllerContext()
        {
            ControllerContext ctx = new ControllerContext();
            ctx.View = this;
            // Each missing config element is replaced by an empty one, so none of them reaches the
            // base page as null.
            if (ctx.ConfigModule == null)
            {
                ctx.ConfigModule = new ModuleElement();
            }
            if (ctx.ConfigSubsystem == null)
            {
                ctx.ConfigSubsystem = new SubsystemElement();
            }
            if (ctx.ConfigController == null)
            {
                ctx.ConfigController = new ControllerElement();
            }
            return ctx;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            Action = this.Server.UrlDecode(Request["Action"]);
            VoucherCode = this.Server.UrlDecode(Request["VoucherCode"]);
            // Only a non-empty Action is checked. For example, "Voucher.Edit" passes, while "a,b"
            // is rejected, because a comma would end the type name and start the assembly part of
            // the string built below.
            if (!string.IsNullOrEmpty(Action) && !IsControllerName(Action))
            {
                throw new ArgumentException("Invalid controller name.", "Action");
            }
            return Loader.LoadObjectByType<IController>("Ufida.T.MP.UIP." + Action + ",Ufida.T.MP.UIP_RWS");
        }

        private static bool IsControllerName(string name)
        {
            // Letters and digits (any Unicode ones, as char.IsLetterOrDigit allows), underscore,
            // dot and plus are accepted; plus is the nested-type separator in .NET type names. An
            // empty string returns true.
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '+')
                {
                    return false;
                }
            }
            return true;
        }

        protected override System.Collections.Generic.Dictionary<string, Control> CollectControls()
        {
            // The keys are the names the base page looks controls up by, not their IDs; for
            // example, the Ok button is registered as btnOK.
            return new System.Collections.Generic.Dictionary<string, Control>() {
                { "voucherContainer",voucherContainer },{ "btnOK",Ok},{"btnCancle",Cancel}
             };
        }
    }
}
