/*
 * Builds the settlement-info settings page for the BEI voucher account check: a scrolling div
 * container plus OK and Cancel buttons whose clicks run client script. Page_PreLoad adds the
 * controls, and CollectControls hands them to a controller that GetController loads by type name
 * from a BEI assembly. GetControllerContext names this page as the view. Page_Load finds the
 * SettleStyle combo box inside the container and sets its add page and column-setting option.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.WebControls;

namespace Lanmeria.EAP.RWS.UIP.FI.BEI.BEIVoucherCheckAccount
{
    public class BEICheckAccountSettlementInfoSetting : TongPage
    {
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div")
        {
            ID = "voucherContainer"
        };

        private readonly Button Ok = new Button
        {
            ID = "Ok",
            TabIndex = 2002,
            AccessKey = "O",
            OnClientClick = "return BtnOKClick();",
            CssClass = "btn_normal  big"
        };

        private readonly Button Cancel = new Button
        {
            ID = "Cancel",
            TabIndex = 2004,
            AccessKey = "C",
            OnClientClick = "BtnExitClick();return false;",
            CssClass = "btn_normal big"
        };

        private string _action;

        protected override void Page_PreLoad()
        {
            // The inline style lets the container fill its parent's height and scroll when its
            // content is taller.
            this.voucherContainer.AddStyle("overflow: auto;height: 100%;");
            AddControls(this.voucherContainer);
            AddControls(this.Ok);
            AddControls(this.Cancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
          
            base.Page_LoadComplete(context);
        }

        public string Action
        {
            get { return this._action; }
            set { this._action = value; }
        }

        /// <summary>
        /// Page_Load replaces this initial instance with the result of the lookup, which may be
        /// null.
        /// </summary>
        private RefComboBox refSettleStyle = new RefComboBox();

        protected void Page_Load(object sender, EventArgs e)
        {
            Action = Request["Action"];
            
            // FindControl yields null when the container has no control with that ID, and the
            // as-cast yields null for a control of another type; either way the setup below is
            // skipped.
            refSettleStyle = this.voucherContainer.FindControl("SettleStyle") as RefComboBox;
            if (refSettleStyle != null)
            {
                // Links the combo box to the base-info card page, chosen by the mId query value,
                // and turns off column setting.
                refSettleStyle.RefAddPage = "BAPView/BaseInfoCard.aspx?pId=baseInfoCardView&sysId=aa&mId=aa3004";
                refSettleStyle.AllowColumnSet = false;
            }

          
        }
        /// <summary>
        /// Page
        /// </summary>
        /// <returns></returns>
        protected override ControllerContext GetControllerContext()
        {
            // Returns a new context with this page as the view; any module, subsystem or
            // controller config element the constructor left null is set to a new empty element.
            var ctx = new ControllerContext();
            ctx.View = this;
            if (ctx.ConfigModule == null)
            {
                ctx.ConfigModule = new Ufida.T.BAP.Web.Config.ModuleElement();
            }
            if (ctx.ConfigSubsystem == null)
            {
                ctx.ConfigSubsystem = new Ufida.T.BAP.Web.Config.SubsystemElement();
            }
            if (ctx.ConfigController == null)
            {
                ctx.ConfigController = new Ufida.T.BAP.Web.Config.ControllerElement();
            }
            return ctx;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            Action = "BEICheckAccountSettlementInfoSettingController";
            // Loads the type "Ufida.T.BEI.UIP.BEICheckAccountSettlementInfoSettingController" from
            // the assembly "Ufida.T.BEI.UIP_RWS".
            return Loader.LoadObjectByType<IController>("Ufida.T.BEI.UIP." + Action + ",Ufida.T.BEI.UIP_RWS");
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The controller finds the controls under these keys, not their IDs: "Ok" is keyed
            // "btnOK" and "Cancel" is keyed "btnCancle".
            return new Dictionary<string, Control>()
            {
                { "voucherContainer", this.voucherContainer },
                { "btnOK", this.Ok },
                { "btnCancle", this.Cancel },
            };
        }
    }

}
