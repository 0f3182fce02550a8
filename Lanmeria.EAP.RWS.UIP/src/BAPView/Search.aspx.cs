/*
 * Builds a search dialog from a one-line simple search control and filter, search and cancel
 * buttons, all created in the constructor. GetDefaultController instantiates a voucher search
 * controller by name from the web assembly. The Search1_Click Ajax method forwards to that
 * controller's search button handler through ProcessPostData. Page_PreLoad registers the four
 * controls, and CollectControls exposes the same instances to the voucherSearchView view by key.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Cache;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Base.Services;
using Ufida.T.BAP.DTO;
using Ufida.T.BAP.Web.Service;
using Ufida.T.BAP.Web.Manager;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.EAP.DataStruct.DataCache;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;
using Lanmeria.EAP.Base.Utils;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Interface.Voucher;
using Ufida.T.EAP.Aop;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Message.DTO;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SD.Interface;
using Ufida.T.SD.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.TSystem.Web.UI.Exceptions;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Core;
using Ufida.T.EAP.AopBase;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.AA.DTO;
using System.Reflection;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.QueryExt.Web;
using Ufida.T.BAP.Web.BaseInfo;

using Ufida.T.AA.Web.AA;
using Ufida.T.SM.Login.UIP_RWS;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Base.Method;
using Ufida.T.EAP.Privilege.UIP_RWS;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BaseInfo.AA.QueryForm;
using Ufida.T.EAP.SearchControl;

namespace Lanmeria.EAP.RWS.UIP.BAPView
{
    public class Search : TongPage
    {
        #region Controls
        /// <summary>
        /// Readonly and assigned only in the constructor, so they already exist when Page_PreLoad
        /// and CollectControls use them.
        /// </summary>
        private readonly SimpleSearchControl CommonSearchControl1;
        private readonly Button SetFilter;
        private readonly Button Search1;
        private readonly Button Cancel;
        #endregion

        #region Methods
        protected override void Page_PreLoad()
        {
            // The 98% height is added as inline style before the control is registered.
            this.CommonSearchControl1.AddStyle("height:98%");
            this.AddControls(CommonSearchControl1);
            this.AddControls(SetFilter);
            this.AddControls(Search1);
            this.AddControls(Cancel);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected override IController GetDefaultController(ControllerContext ctx)
        {
            Assembly webAssembly = Assembly.Load("Ufida.T.BAP.Web_RWS");
            // A non-generic controller created by full name. Assembly.CreateInstance returns null
            // for an unknown type, and the as cast also yields null for a non-IController.
            object oCtlr = webAssembly.CreateInstance("Ufida.T.BAP.Web.Voucher.VoucherSearch.VoucherSearchController");
            return oCtlr as IController;
        }
        protected override Dictionary<string, Control> CollectControls()
        {
            try
            {
                return new Dictionary<string, Control>
            {
                {"searchControl", this.CommonSearchControl1},
                {"cancel", this.Cancel},
                {"setFilter", this.SetFilter},
                {"search", this.Search1}
            };
            }
            catch
            {
                throw new Exception("参数不合法！");
            }
        }

        /// <summary>
        /// Callable from client script through AjaxPro. The delegate ignores its ctx argument and
        /// casts CurrentController to the voucher search controller, so another controller type
        /// here causes an InvalidCastException. It passes a null sender and empty event args to the
        /// handler.
        /// </summary>
        [AjaxMethod]
        public PageLoadContext Search1_Click()
        {
            return ProcessPostData(ctx => ((Ufida.T.BAP.Web.Voucher.VoucherSearch.VoucherSearchController)this.CurrentController).searchButton_Click(null, EventArgs.Empty));
        }
        #endregion

        #region Views
        protected override string ViewName
        {
            // Selects the view that renders this dialog.
            get { return "voucherSearchView"; }
        }
        #endregion

        #region 自定义构造函数
        public Search()
        {
            // The search control is configured on a local and then assigned to the readonly field.
            // Validation and HTML rendering are switched on, and the width is fixed at 270px with
            // right alignment.
            SimpleSearchControl simpleSearchControl = new SimpleSearchControl();
            simpleSearchControl.ID = "CommonSearchControl1";
            simpleSearchControl.IsAutoValidation = true;
            simpleSearchControl.Align = HorizontalAlign.Right;
            simpleSearchControl.SearchStyle = SearchStyle.Oneline;
            simpleSearchControl.Visible = true;
            simpleSearchControl.IsFilterSetByGET = true;
            simpleSearchControl.MustRenderHtml = true;
            simpleSearchControl.ControlWidth = new Unit("270px");
            CommonSearchControl1 = simpleSearchControl;
            // TabIndex values 2000, 2001 and 2002 order the buttons. Each OnClientClick returns
            // the client function's result, so a false result stops the browser's postback. Search
            // and Cancel also get access keys O and C.
            this.SetFilter = new Button { ID = "SetFilter", CssClass = "btn_normal big", TabIndex = 2000, OnClientClick = "return $$FilterSetClick()" };
            this.Search1 = new Button { CssClass = "btn_normal big", ID = "Search1", TabIndex = 2001, AccessKey = "O", OnClientClick = "return $$OkClick()" };
            this.Cancel = new Button { CssClass = "rightButton btn_normal big", ID = "Cancel", TabIndex = 2002, AccessKey = "C", OnClientClick = "return $$CancelClick();" };
        }
        #endregion
    }
}
