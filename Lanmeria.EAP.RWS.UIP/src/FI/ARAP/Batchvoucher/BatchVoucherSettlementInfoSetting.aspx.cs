/*
 * Builds a settlement-info settings page: a scrolling div container plus OK and Cancel buttons
 * whose clicks run client script functions. Page_PreLoad adds the controls, and CollectControls
 * hands them to a controller that GetController loads by type name. GetControllerContext supplies
 * the context, with this page as the view. Page_Load looks up the SettleStyle and BankAccount
 * combo boxes inside the container and sets their add page and column-setting option.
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

namespace Lanmeria.EAP.RWS.UIP.FI.ARAP.Batchvoucher
{
    public class BatchVoucherSettlementInfoSetting : TongPage
    {
        /// <summary>
        /// Div that holds the settle-style and bank-account combo boxes, which Page_Load finds
        /// inside it by ID.
        /// </summary>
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

        private RefComboBox refSettleStyle = new RefComboBox();
        private RefComboBox refBankAccount = new RefComboBox();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Stores the raw Action request value; GetController also writes this property, with a
            // fixed controller name.
            Action = Request["Action"];
          
            
            // FindControl returns null when the container has no control with that ID, and the
            // as-cast returns null for a control of another type; in either case the field becomes
            // null and its block below is skipped.
            refSettleStyle = this.voucherContainer.FindControl("SettleStyle") as RefComboBox;
            refBankAccount = this.voucherContainer.FindControl("BankAccount") as RefComboBox;
            if (refSettleStyle != null)
            {
                // Both combo boxes link to the same base-info card page and differ only in the mId
                // query value.
                refSettleStyle.RefAddPage = "BAPView/BaseInfoCard.aspx?pId=baseInfoCardView&sysId=aa&mId=aa3004";
                refSettleStyle.AllowColumnSet = false;
            }
            if (refBankAccount != null)
            {
                refBankAccount.RefAddPage = "BAPView/BaseInfoCard.aspx?pId=baseInfoCardView&sysId=aa&mId=aa3005";
                refBankAccount.AllowColumnSet = false;
            }
          
        
          
        }
        /// <summary>
        /// Page
        /// </summary>
        /// <returns></returns>
        protected override ControllerContext GetControllerContext()
        {
            // Returns a new context with this page as the view; any module, subsystem or
            // controller config element left null by the constructor is replaced with a new empty
            // element, so none of the three is null in the result.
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
            Action = "BatchVoucherSettlementInfoSettingController";
            // The string is a namespace-qualified type name, then a comma and the assembly name:
            // "Ufida.T.ARAP.UIP.BatchVoucherSettlementInfoSettingController,Ufida.T.ARAP.UIP_RWS".
            return Loader.LoadObjectByType<IController>("Ufida.T.ARAP.UIP." + Action + ",Ufida.T.ARAP.UIP_RWS");
        }

        protected override Dictionary<string, Control> CollectControls()
        {
            // The keys are the names the controller uses, not the control IDs: the button with ID
            // "Ok" is keyed "btnOK" and the button with ID "Cancel" is keyed "btnCancle".
            return new Dictionary<string, Control>()
            {
                { "voucherContainer", this.voucherContainer },
                { "btnOK", this.Ok },
                { "btnCancle", this.Cancel },
            };
        }
    }

}
