/*
 * Settlement-info setting dialog that builds a scrolling voucher container with OK and Cancel
 * buttons, configures two reference combo boxes when present, and hands its controls to a
 * controller loaded by type name. Page_PreLoad adds the container and buttons. Page_Load looks up
 * SettleStyle and BankAccount inside voucherContainer and sets their add-page links.
 * GetControllerContext and GetController build the context and the controller, and CollectControls
 * passes the controls under fixed keys.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Config;
using Ufida.T.BAP.Base.Util;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI._Page;
using Lanmeria.EAP.RWS.Base.Extensions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.UIP.App_Code;

namespace Lanmeria.EAP.RWS.UIP.FI.IR.IRInteReconciliation
{
    public class IRInteReconciliationSettlementInfoSetting : Ufida.T.BAP.Web.Base.TongPage
    {
        #region redevelopment code

        /// <summary>
        /// footContainer is not added in Page_PreLoad; it reaches the controller only through
        /// CollectControls.
        /// </summary>
        private readonly HtmlGenericControl footContainer = new HtmlGenericControl("div") { ID = "footContainer" };
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        /// <summary>
        /// Ok's postback is cancelled when BtnOKClick returns false; Cancel always returns false,
        /// so it runs BtnExitClick and never posts back.
        /// </summary>
        private readonly Button Ok = new Button() { ID = "Ok", TabIndex = 2002, AccessKey = "O", OnClientClick = "return BtnOKClick();", CssClass = "btn_normal  big" };
        private readonly Button Cancel = new Button() { ID = "Cancel", TabIndex = 2004, AccessKey = "C", OnClientClick = "BtnExitClick();return false;", CssClass = "btn_normal big" };

        protected override void Page_PreLoad()
        {
            voucherContainer.AddStyle("overflow: auto;height: 100%;");
            this.AddControls(voucherContainer);
            this.AddControls(Ok);
            this.AddControls(Cancel);
        }

        #endregion

        #region 属性
        private string _action;

        /// <summary>
        /// 请求参数
        /// </summary>
        public string Action
        {
            get { return this._action; }
            set { this._action = value; }
        }

        //结算方式
        Ufida.T.EAP.WebControls.RefComboBox refSettleStyle = new Ufida.T.EAP.WebControls.RefComboBox();

        //银行账户
        Ufida.T.EAP.WebControls.RefComboBox refBankAccount = new Ufida.T.EAP.WebControls.RefComboBox();
        #endregion

        protected override void Page_LoadComplete(PageLoadContext context)
        {
           base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {

            // Request["Action"] searches the query string, form, cookies and server variables in
            // turn; GetController overwrites this value with a fixed controller name.
            Action = Request["Action"];
            refSettleStyle = voucherContainer.FindControl("SettleStyle") as Ufida.T.EAP.WebControls.RefComboBox;

            refBankAccount = voucherContainer.FindControl("BankAccount") as Ufida.T.EAP.WebControls.RefComboBox;

            // Both links open the same base info card page and differ only in mId; column settings
            // are turned off for both combos.
            if (refSettleStyle != null)
            {
                refSettleStyle.RefAddPage = "BAPView/BaseInfoCard.aspx?pId=baseInfoCardView&sysId=aa&mId=aa3004";
                refSettleStyle.AllowColumnSet = false;
            }
            if (refBankAccount != null)
            {
                refBankAccount.RefAddPage = "BAPView/BaseInfoCard.aspx?pId=baseInfoCardView&sysId=aa&mId=aa3005";
                refBankAccount.AllowColumnSet = false;
            }
        }

        protected override ControllerContext GetControllerContext()
        {
            ControllerContext ctx = new ControllerContext();

            ctx.View = this;

            // Each of the three config elements gets an empty instance when null, so code using
            // the context never receives a null there.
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
            // The type loaded is
            // "Ufida.T.IR.UIP.IRInteReconciliationSettlementInfoSettingController,Ufida.T.IR.UIP_RWS";
            // after this call Action no longer holds the request value.
            this.Action = "IRInteReconciliationSettlementInfoSettingController";
            return Loader.LoadObjectByType<IController>(
                "Ufida.T.IR.UIP." + this.Action + ",Ufida.T.IR.UIP_RWS");
        }

        protected override Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control> CollectControls()
        {
            // Code receiving this dictionary finds controls by these keys, so renaming a key,
            // "btnCancle" included, breaks that lookup.
            return new Dictionary<string, Lanmeria.EAP.TSystem.Web.UI.Control>()
            {
                {"voucherContainer", this.voucherContainer},
                {"footContainer", this.footContainer},
                {"btnOK", this.Ok},
                 {"btnCancle", this.Cancel}
            };
        }
    }
}
