/*
 * Shows the progress of an MRP operation through six labels and lets the "Action" request
 * parameter choose the controller that drives it. Page_PreLoad sizes and registers the labels, and
 * CollectControls hands them to the base page by id. GetControllerContext supplies a context with
 * empty config elements. GetController maps the decoded Action onto a type in the Ufida.T.MP.UIP
 * namespace and accepts it only if it is a concrete, non-generic IController, otherwise returning
 * null.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Config;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP
{
    public class ProgressBar : TongPage
    {
        /// <summary>
        /// These are set from the request in Page_Load and set again, URL-decoded, in
        /// GetController.
        /// </summary>
        private string _action;
        private string voucherCode;

        /// <summary>
        /// Each of the six labels gets a 12px font before it is registered.
        /// </summary>
        protected override void Page_PreLoad()
        {
            lblInventory.Font.Size = new FontUnit("12px");
            this.AddControls(lblInventory);
            lblAqSearch.Font.Size = new FontUnit("12px");
            this.AddControls(lblAqSearch);
            lblDistribute.Font.Size = new FontUnit("12px");
            this.AddControls(lblDistribute);
            lblResult.Font.Size = new FontUnit("12px");
            this.AddControls(lblResult);
            lblProduction.Font.Size = new FontUnit("12px");
            this.AddControls(lblProduction);
            lblDistributeMessage.Font.Size = new FontUnit("12px");
            this.AddControls(lblDistributeMessage);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        private readonly Label lblInventory = new Label { ID = "lblInventory" };

        private readonly Label lblAqSearch = new Label { ID = "lblAqSearch" };

        private readonly Label lblDistribute = new Label { ID = "lblDistribute" };
        
        private readonly Label lblResult = new Label { ID = "lblResult" };

        private readonly Label lblProduction = new Label { ID = "lblProduction" };

        private readonly Label lblDistributeMessage = new Label { ID = "lblDistributeMessage" };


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

        /// <summary>
        /// Stores the raw request values. GetController later overwrites them with URL-decoded
        /// copies.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Action = Request["Action"];
            VoucherCode = Request["VoucherCode"];
        }
 

        /// <summary>
        /// The context is built fresh with this page as its view. Any config element still null
        /// after construction is replaced with an empty instance, so later code can read the config
        /// without null checks.
        /// </summary>
        protected override ControllerContext GetControllerContext()
        {
            var ctx = new ControllerContext();
            ctx.View = this;
            if (null == ctx.ConfigModule)
            {
                ctx.ConfigModule = new ModuleElement();
            }
            if (null == ctx.ConfigSubsystem)
            {
                ctx.ConfigSubsystem = new SubsystemElement();
            }
            if (null == ctx.ConfigController)
            {
                ctx.ConfigController = new ControllerElement();
            }
            return ctx;
        }

        /// <summary>
        /// 获取控制器
        /// </summary>
        protected override IController GetController(ControllerContext ctx)
        {
            // These values are re-read and URL-decoded here, independent of Page_Load, so the
            // controller choice does not depend on Page_Load having run.
            Action = Server.UrlDecode(Request["Action"]);
            VoucherCode = Server.UrlDecode(Request["VoucherCode"]);

            // For example, Action "MrpRun" gives "Ufida.T.MP.UIP.MrpRun,Ufida.T.MP.UIP_RWS". With
            // throwOnError false, GetType returns null instead of throwing when the name cannot be
            // resolved.
            var controllerTypeName = "Ufida.T.MP.UIP." + Action + ",Ufida.T.MP.UIP_RWS";
            var controllerType = Type.GetType(controllerTypeName, false);
            // A type is rejected if it is generic, abstract or does not implement IController. It
            // is also rejected unless its namespace is exactly Ufida.T.MP.UIP, so Action "Sub.X"
            // resolves into Ufida.T.MP.UIP.Sub and is refused. Every rejection yields null rather
            // than an exception.
            if (controllerType == null
                || controllerType.IsGenericType
                || controllerType.IsAbstract
                || controllerType.Namespace != "Ufida.T.MP.UIP"
                || !typeof(IController).IsAssignableFrom(controllerType))
            {
                return null;
            }

            // Loads the controller by the same type name that passed the checks above.
            return Loader.LoadObjectByType<IController>(controllerTypeName);
        }

        /// <summary>
        /// 收集需要处理的控件
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            // Each key equals the label's ID, so the base page looks the labels up under the same
            // names they render with.
            return new Dictionary<string, Control>()
            {
                {"lblInventory",lblInventory},
                {"lblAqSearch",lblAqSearch},
                {"lblDistribute",lblDistribute},
                {"lblResult",lblResult},
                {"lblProduction",lblProduction},
                {"lblDistributeMessage",lblDistributeMessage},
            };
        }
    }
}
