/*
 * Defines a progress-display web page that picks its controller at runtime from the request.
 * Page_PreLoad adds a hidden page-size field and two labels set to 12px, and CollectControls hands
 * the same three controls to the framework under their IDs. GetControllerContext builds a context
 * whose view is this page. GetController reads the Action and VoucherCode query values, accepts
 * Action only if it has the shape of a dotted type name, and loads the IController that Action
 * names from the Ufida.T.MP.UIP_RWS assembly.
 */
using AjaxPro;

using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using System;
using System.Collections.Generic;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.AopBase;
using Ufida.T.EAP.AP.Interface;
using Ufida.T.EAP.BaseSess;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Login.Interface;
using Ufida.T.EAP.Excel.Excel;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.EAP.Excel.ExcelLibrary.DebugRT;
using Ufida.T.EAP.Excel.ExcelLibrary.SpreadSheet;
using Ufida.T.EAP.Helpers;
using Ufida.T.EAP.Message;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.Security;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Util;
using Ufida.T.EAP.UIP_RWS;
using Ufida.T.EAP.WebComponent;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Controller;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebObject;
using Ufida.T.EAP.WebLib;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.Util.UserConfigs.WebComponent;

using Ufida.T.BAP.Base;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Base.Util.Task;
using Ufida.T.BAP.Web.Base;
using Ufida.T.BAP.Web.Util;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.import;
using Ufida.T.BAP.Web.Service;
using Ufida.T.BAP.Web.Config;



namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP
{
    /// <summary>
    /// 进度条
    /// </summary>
    public class MrpProgressBarForGenerate : TongPage
    {
        #region PreLoad
        /// <summary>
        /// Page_PreLoad adds this field to the page, and CollectControls exposes it under the key
        /// "hdnPageSize"; the two labels below are handled the same way.
        /// </summary>
        readonly HiddenField hdnPageSize = new HiddenField() { ID = "hdnPageSize" };

        readonly Label lblCheck = new Label() { ID = "lblCheck" };

        readonly Label lblGenerate = new Label() { ID = "lblGenerate" };

        protected override void Page_PreLoad()
        {
            this.AddControls(hdnPageSize);
            lblCheck.Font.Size = new FontUnit("12px");
            this.AddControls(lblCheck);
            lblGenerate.Font.Size = new FontUnit("12px");
            this.AddControls(lblGenerate);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion

        #region 私有字段
        private string _action;
        private string voucherCode;
        #endregion

        #region 公有属性
        /// <summary>
        /// Action类
        /// </summary>
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// 单据编码 
        /// </summary>
        public string VoucherCode
        {
            get { return voucherCode; }
            set { voucherCode = value; }
        }
        #endregion

        /// <summary>
        /// Stores the raw query-string values; GetController assigns both properties again from
        /// URL-decoded values.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            Action = Request["Action"];
            VoucherCode = Request["VoucherCode"];
        }

        protected override ControllerContext GetControllerContext()
        {
            ControllerContext ctx = new ControllerContext();
            ctx.View = this;
            // Any of the three configuration elements that is still null is replaced by an empty
            // one, so the returned context always carries non-null config objects.
            if (ctx.ConfigModule == null)
                ctx.ConfigModule = new ModuleElement();
            if (ctx.ConfigSubsystem == null)
                ctx.ConfigSubsystem = new SubsystemElement();
            if (ctx.ConfigController == null)
                ctx.ConfigController = new ControllerElement();
            return ctx;
        }

        protected override IController GetController(ControllerContext ctx)
        {
            Action = Server.UrlDecode(Request["Action"]);
            VoucherCode = Server.UrlDecode(Request["VoucherCode"]);
            // Action becomes part of a type name, so any value that fails IsTypeName stops here
            // with an ArgumentException, including a missing parameter.
            if (!IsTypeName(Action))
                throw new ArgumentException("Action");
            // The type name is built as namespace prefix, then Action, then assembly; for example,
            // Action "Mrp.GenerateCtl" resolves to
            // "Ufida.T.MP.UIP.Mrp.GenerateCtl,Ufida.T.MP.UIP_RWS".
            return Ufida.T.BAP.Base.Util.Loader.LoadObjectByType<IController>("Ufida.T.MP.UIP." + Action + ",Ufida.T.MP.UIP_RWS");
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits, underscores and dots, with letters
        /// and digits as char.IsLetterOrDigit defines them, so Unicode counts; dots must separate
        /// non-empty segments. "A.B_1" passes, while ".A", "A.", "A..B" and "A/B" fail.
        /// </summary>
        private static bool IsTypeName(string name)
        {
            if (string.IsNullOrEmpty(name) || name.StartsWith(".") || name.EndsWith(".") || name.Contains(".."))
                return false;
            foreach (char c in name)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The keys match the control IDs set in the field initializers.
        /// </summary>
        protected override Dictionary<string, Control> CollectControls()
        {
            return new Dictionary<string, Control>() { 
          {"lblCheck",lblCheck},
          {"lblGenerate",lblGenerate},
          {"hdnPageSize",hdnPageSize}
          };
        }

        private delegate void AsyncEventHandler();
    }
}
