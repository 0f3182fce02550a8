/*
 * Hosts a full-size, borderless iframe and picks a controller class from the request. The
 * Controller and VoucherCode query values are saved into Action and VoucherCode twice: Page_Load
 * stores them as read, and GetController stores URL-decoded copies. GetController checks any
 * non-empty name against MRPAvailableOption.IsControllerName and answers HTTP 400 if the check
 * fails. It then loads an IController from a type name built from that name. GetControllerContext
 * gives the framework a context whose view is this page, and CollectControls makes the iframe
 * available by its ID.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Command;
using Ufida.T.BAP.Web.Config;
using Ufida.T.UIP.Util;
using Lanmeria.EAP.RWS.Base;
using System.Web;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.UIP.Base.Command;
using Ufida.T.EAP.UIP.Base.Common;
using Ufida.T.EAP.UIP.Base.Controller;
using Ufida.T.UIP.Base.Service;

namespace Lanmeria.EAP.RWS.UIP.MP.Common.AvailableOptionPage
{
    public class MRPAvailableOptionSolution : TongPage
    {

        private string _action;
        private string voucherCode;
        private readonly HtmlIframe voucherContainer = new HtmlIframe { ID = "voucherContainer" };

        protected override void Page_PreLoad()
        {
            // The style makes the iframe fill its container without a border or padding.
            voucherContainer.AddStyle("width:100%; height:100%;border: none;padding: 0;");



            this.AddControls(voucherContainer);

        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public string VoucherCode
        {
            get { return voucherCode; }
            set { voucherCode = value; }
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            Action = Request["Controller"];
            VoucherCode = Request["VoucherCode"];
        }


        protected override ControllerContext GetControllerContext()
        {
            ControllerContext ctx = new ControllerContext();
             ctx.View = this; 
            // Any config element the new context leaves null is replaced by an empty element, so
            // code reading the context gets objects rather than null.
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
            // Decodes the query values and overwrites what Page_Load stored without decoding.
            Action = Server.UrlDecode(Request["Controller"]);
            VoucherCode = Server.UrlDecode(Request["VoucherCode"]);
            // A non-empty name that fails the check ends the request with status 400 before it is
            // built into a type name.
            if (!string.IsNullOrEmpty(Action) && !MRPAvailableOption.IsControllerName(Action))
            {
                throw new HttpException(400, "Invalid controller.");
            }
            // For Action "X" the string is "Ufida.T.MP.UIP.X,Ufida.T.MP.UIP_RWS", with the type
            // name before the comma and the assembly name after it.
            return Ufida.T.BAP.Base.Util.Loader.LoadObjectByType<IController>("Ufida.T.MP.UIP." + Action + ",Ufida.T.MP.UIP_RWS");


        }

        protected override Dictionary<string, Control> CollectControls()
        {
            var controlDictionary = new Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control>();
            // The key matches the iframe's ID, so the control can be looked up by that name.
            controlDictionary.Add("voucherContainer", voucherContainer);

            return controlDictionary;
        }
    }
}
