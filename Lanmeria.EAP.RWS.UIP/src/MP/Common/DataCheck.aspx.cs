/*
 * Shows, in a grid, a table that an earlier step left in the user's session, and explains it with
 * an optional message looked up from the ErrorCode query value. The data is read once, on the
 * first request: the session slot is keyed by the current user ID and is cleared after binding, so
 * the table shows only once per hand-off. The grid columns come from a column set named in the
 * query string, or from the default set. The one button closes the dialog through the client-side
 * Cancel() function.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.MP.UIP;
using Ufida.T.SCM.Base;
using Smart.Web.UI.WebControls;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Core;
using Ufida.T.BAP.Base;
using Ufida.T.Common.Context;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Ufida.T.Voucher.UIP.Controls;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.OQL.Api;
using Ufida.T.EAP.OQL.Intf;
using Ufida.T.EAP.SystemObject;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.MP.DTO;
using Ufida.T.Voucher.UIP.RefComps;
using Ufida.T.Common.Permission;
using Ufida.T.DI.DTOModel;
using Ufida.T.Common.Base;
using Ufida.T.FI.Interface;
using Ufida.T.DI.DTO;
using Ufida.T.DI.Interface;
using Ufida.T.DI.Interface.IFacade;
using Ufida.T.MP.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.BAP.Base.Structure;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Voucher.IListView.Intf;
using Ufida.T.Voucher.DTO;
using Ufida.T.BAP.Web.Base.Interface;
using Ufida.T.Voucher.UIP.Controls.Web;

namespace Lanmeria.EAP.RWS.UIP.MP.Common
{
    [AjaxNamespace("DataCheck")]
    public partial class DataCheck : PageAspx
    {
        #region 控件
        private readonly Label lblInformation = new Label { ID = "lblInformation" };
        private readonly TongGrid grid = new TongGrid { ID = "grid", Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("100%"), Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("100%") };
        /// <summary>
        /// Clicking runs the client function Cancel(); its return value decides whether the click
        /// goes on.
        /// </summary>
        private readonly Button btnCancel = new Button() { ID = "btnCancel", OnClientClick = "return Cancel()" };
        #endregion
        #region 变量定义        
        /// <summary>
        /// 列模板名称
        /// </summary>
        public string ColumnSetName;
        /// <summary>
        /// 错误资源
        /// </summary>
        public string errorCode;
        #endregion
        /// <summary>
        /// 添加控件
        /// </summary>
        protected override void Page_PreLoad()
        {
            ////添加子控件至Page
            AddControls(lblInformation);
            AddControls(grid);
            AddControls(btnCancel);                      
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // The title is set on every request, postbacks included; the grid and labels are only
            // filled on the first request.
            this.Page.Title = this.GetGlobalResourceObject("MP", "MP_Common_DataCheckTitle").ToString();
            if (!this.Page.IsPostBack)
            {
                // No-cache keeps the browser from redisplaying a stale copy of a grid whose source
                // data has already been removed from the session.
                Response.Cache.SetCacheability(HttpCacheability.NoCache);
                // The key is the fixed prefix plus the user ID, so the table must have been stored
                // under that same key by the caller for this user before the page opens.
                object returnData = SCMSession.GetSession("MP_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID);
                if (returnData == null)
                {
                    // A missing entry means nothing was handed over, or a previous first load
                    // already consumed and cleared it, for example after a browser refresh.
                    throw new Exception("Session Control Is Null");
                }
                Ufida.T.EAP.Data.UFTable dt = returnData as Ufida.T.EAP.Data.UFTable;
                ColumnSetName = Request.QueryString["ColumnSetName"];
                // A missing or empty ColumnSetName falls back to the "MPDataCheck" column set.
                if (string.IsNullOrEmpty(ColumnSetName))
                {
                    ColumnSetName = "MPDataCheck";
                }
                errorCode = Request.QueryString["ErrorCode"];
                if (!string.IsNullOrEmpty(errorCode))
                {
                    // The ErrorCode value is used as a key into the MP global resources, so it
                    // must name an existing entry; without it the information label stays empty.
                    lblInformation.Text = this.GetGlobalResourceObject("MP", errorCode).ToString();                    
                }

                btnCancel.Text = this.GetGlobalResourceObject("UA","UA_Common_ClientTip_OK").ToString();
                btnCancel.ToolTip = btnCancel.Text + "(Alt+O)";
                // The columns must be set up before the DataSource is assigned and bound, so that
                // binding maps the table onto the configured columns.
                ColumnSetHelp.SetGridColumns(grid, BusinessContext.Current.UserInfo.UserID, ColumnSetName, ColumnSetName, "", "", "");
                grid.ColumnSizeable = true;                       
                grid.DataSource = dt.DataTable;       
                // The session slot is cleared only after DataBind, because the grid reads the rows
                // during binding.
                grid.DataBind();
                //清除当前Session;
                SCMSession.SetSession("MP_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID, null);
            }
        }
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context); 
        }  
    }
}
