/*
 * Shows a price-limit warning dialog for the current user, built from a table another page stored
 * in session. On the first load it reads that table, picks the mode from the ControlMode query
 * value, and sets the message, the password field and the Cancel button to match. It then applies
 * the column set named in the query, binds the grid and removes the session table. The mode is
 * also saved per user in session, so the AJAX method GetControlMode can return it on a later
 * request. PasswordCorrect checks a typed password through the purchase option service.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.PU.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Interface;

namespace Lanmeria.EAP.RWS.UIP.MP.Common
{
    [AjaxNamespace("MP_HighestPriceControl")]
    public class HighestPriceControl : PageAspx
    {
        private readonly Label lblInformation = new Label(){ID = "lblInformation"};
        private readonly TongGrid grid = new TongGrid(){ID = "grid", Height = new Unit("100%")};
        private readonly Label lblPassword = new Label(){ID = "lblPassword"};
        private readonly TextBox txtPassword = new TextBox(){ID = "txtPassword", Text = "", TextMode = TextBoxMode.Password};
        private readonly Button btnOK = new Button(){ID = "btnOK", OnClientClick = "return Save()"};
        private readonly Button btnCancel = new Button(){ID = "btnCancel" , OnClientClick = "return Cancel();"};

        /// <summary>
        /// Set only during the first, non-postback load; on other requests these start out null.
        /// </summary>
        public string ControlMode;
        public string VoucherTypeCode;
        public string ColumnSetName;
        
        protected override void Page_PreLoad()
        {
            this.AddControls(new Control[] { lblInformation });
            this.AddControls(new Control[] { grid });
            this.AddControls(new Control[] { lblPassword });
            this.AddControls(new Control[] { txtPassword });
            this.AddControls(new Control[] { btnOK });
            this.AddControls(new Control[] { btnCancel });
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Title = GetGlobalResourceObject("MP", "MP_HighestPriceTitle").ToString();
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(HighestPriceControl));
            if (!Page.IsPostBack)
            {
                // No caching, so each opening re-reads the session table rather than showing a
                // stored copy.
                Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
                // The key is per user, so concurrent users do not see each other's tables.
                object oControl = SCMSession.GetSession("MP_High_Control" + BusinessContext.Current.UserInfo.UserID);
                if (oControl == null)
                {
                    // Opening the page without the table in session fails at once. Because the
                    // entry is removed below, a second first-load in a row also lands here.
                    throw new Exception("Session Control Is Null");
                }
                // If the stored object is not a UFTable, table is null at this point.
                var table = oControl as UFTable;
                lblPassword.Text = GetGlobalResourceObject("PU", "Password").ToString();

                ControlMode = Request.QueryString["ControlMode"];
                // Saved per user for GetControlMode, which runs on a fresh page instance where the
                // field is unset.
                Session["MP_High_ControlMode" + BusinessContext.Current.UserInfo.UserID] = ControlMode;
                VoucherTypeCode = Request.QueryString["VoucherTypeCode"];
                ColumnSetName = Request.QueryString["ColumnSetName"];
                btnOK.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_OK").ToString();
                btnCancel.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_Cancel").ToString();
                this.btnOK.ToolTip = btnOK.Text + "(Alt+O)";
                this.btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";
                // The column layout is applied before the grid is bound below.
                InitColumnSet();

                // Matching ignores case, so "Password" selects the password branch. Any other
                // value leaves the label text and the visibility of the password controls as they
                // were.
                switch (ControlMode.ToLower())
                {
                    case "password":
                        lblPassword.Visible = true;
                        txtPassword.Visible = true;
                        lblInformation.Text = GetGlobalResourceObject("PU", "ClientTip_Common_PriceControl_PassWord").ToString();
                        break;
                    case "no":
                        // In "no" mode, Cancel is hidden on the client after the page loads,
                        // leaving OK as the only way to close the dialog.
                        ClientScript.RegisterStartupScript(Page.GetType(), "Startup",
                                                           "<script language='javascript'>document.getElementById('btnCancel').style.display = 'none';</script>");
                        txtPassword.Visible = false;
                        lblPassword.Visible = false;
                        lblInformation.Text = GetGlobalResourceObject("PU", "ClientTip_Common_PriceControl_No").ToString();
                        break;
                    case "tip":
                        txtPassword.Visible = false;
                        lblPassword.Visible = false;
                        lblInformation.Text = GetGlobalResourceObject("PU", "ClientTip_Common_PriceControl_Tip").ToString();
                        break;
                }

                grid.DataSource = table.DataTable;
                grid.DataBind();
                // The table is used once and removed, so stale data is not shown on the next
                // opening.
                Session.Remove("MP_High_Control" + BusinessContext.Current.UserInfo.UserID);

            }
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 列集设置
        /// </summary>
        private void InitColumnSet()
        {
            // ColumnSetName is passed for both column-set arguments; the remaining arguments are
            // empty strings.
            ColumnSetHelp.SetGridColumns(grid,
            Ufida.T.BAP.Base.BusinessContext.Current.UserInfo.UserID, ColumnSetName, ColumnSetName, "", "", "");
        }

        [AjaxMethod]
        public static bool PasswordCorrect(string password)
        {
            // Static, so no page state is involved; the service decides whether the password
            // matches.
            return (ServiceFactory.getService() as IPurchaseOption).VerfiyHighestPricePassWord(password);
        }

        /// <summary>
        /// Called by Ajax on a fresh page instance, where ControlMode is set only in Page_Load on
        /// first load, so the mode is read back from the per-user session entry.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.Read)]
        public string GetControlMode()
        {
            // The session entry is read only when the field is unset. The result is null if
            // neither the field nor the session holds a mode.
            if (ControlMode == null && System.Web.HttpContext.Current.Session != null)
                ControlMode = System.Web.HttpContext.Current.Session["MP_High_ControlMode" + BusinessContext.Current.UserInfo.UserID] as string;
            return ControlMode;
        }
    }
}
