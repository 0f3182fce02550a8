/*
 * Hosts a dialog page whose controller is chosen from the request's Action parameter and which
 * also carries a solution id from the solutionid query value. Page_PreLoad adds an auto-height
 * container and OK and Cancel buttons handled by client script. CollectControls exposes these
 * controls to the base page under fixed keys. GetController URL-decodes Action, VoucherCode and
 * solutionid, rejects an Action with disallowed characters, and loads the named controller type
 * from a fixed namespace and assembly. GetControllerContext gives it a context whose View is this
 * page.
 */
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Config;

namespace Lanmeria.EAP.RWS.UIP.MP.Common.AvailableOptionPage
{
    public class MRPAvailableOption : TongPage
    {
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly Button Ok = new Button() { ID = "Ok", TabIndex = 2002, AccessKey = "O", OnClientClick = "return BtnOKClick();", CssClass = "btn_normal big" };
        /// <summary>
        /// The extra btn_cancel class is the only styling difference between the two buttons.
        /// </summary>
        private readonly Button Cancel = new Button() { ID = "Cancel", TabIndex = 2004, AccessKey = "C", OnClientClick = "BtnExitClick();return false;", CssClass = "btn_normal big btn_cancel" };

        string action;
        string voucherCode;
        string idSolution;

        protected override void Page_PreLoad()
        {
            // The container grows with its content, with a small gap above it, rather than
            // scrolling at a fixed height.
            voucherContainer.AddStyle("height: auto;"+"padding-top: 5px;");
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
                return action;
            }
            set {
                action = value;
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
        public string IdSolution {
            get {
                return idSolution;
            }
            set {
                idSolution = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Raw query values. GetController overwrites all three with URL-decoded ones, so the
            // later call decides what they hold. The solution id arrives under the lower-case key
            // solutionid.
            Action = Request["Action"];
            VoucherCode = Request["VoucherCode"];
            IdSolution = Request["solutionid"];
        }

        protected override ControllerContext GetControllerContext()
        {
            ControllerContext ctx = new ControllerContext();
            ctx.View = this;
            // Missing config elements become empty ones, so the base page never gets a null one.
            if (ctx.ConfigModule == null) {
                ctx.ConfigModule = new ModuleElement();
            }
            if (ctx.ConfigSubsystem == null) {
                ctx.ConfigSubsystem = new SubsystemElement();
            }
            if (ctx.ConfigController == null) {
                ctx.ConfigController = new ControllerElement();
            }
            return ctx;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            Action = this.Server.UrlDecode(Request["Action"]);
            VoucherCode = this.Server.UrlDecode(Request["VoucherCode"]);
            IdSolution = this.Server.UrlDecode(Request["solutionid"]);
            // Only a non-empty Action is checked. "Plan.Run" passes, while "x,y" fails, since a
            // comma would split the type name from the assembly name in the string below.
            if (!string.IsNullOrEmpty(Action) && !IsControllerName(Action))
            {
                throw new ArgumentException("Invalid controller name.", "Action");
            }
            return Loader.LoadObjectByType<IController>("Ufida.T.MP.UIP." + Action + ",Ufida.T.MP.UIP_RWS");
        }

        /// <summary>
        /// Internal, so other code in this assembly can reuse the same check. It accepts Unicode
        /// letters and digits, underscore, dot and plus, and returns true for an empty string.
        /// </summary>
        internal static bool IsControllerName(string name)
        {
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
            // The keys are the names the base page resolves controls by; the Ok and Cancel buttons
            // are registered as btnOK and btnCancle.
            return new System.Collections.Generic.Dictionary<string, Control>() { 
                { "voucherContainer",voucherContainer },{ "btnOK",Ok},{"btnCancle",Cancel}
             };
        }
    }
}
