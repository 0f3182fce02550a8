/*
 * Serves a highest-price control dialog for a table of rows handed over through session. The
 * constructor creates the controls, and Page_PreLoad styles them and adds them to the page. On the
 * first request Page_Load takes the UFTable stored under "High_Control" plus the current user
 * name, removes it, sets localized texts, chooses a layout from the ControlMode query value and
 * binds the table to the grid. The caller must store that session value before opening the page,
 * or the load throws. PasswordCorrect checks a password through the outsource price control
 * service, and GetControlMode returns the mode to client script.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Xml.Linq;
using AjaxPro;
using Gma.QrCodeNet.Encoding;
using Ufida.T.EAP.Aop;
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.OM.Interface;
using Ufida.T.SCM.Base;

namespace Lanmeria.EAP.RWS.UIP.OM.HighestPriceControl
{
    [AjaxNamespace("HighestPriceControl")]
    public class HighestPriceControl : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>
        /// Being readonly, these controls stay the same instances from the constructor through
        /// Page_PreLoad and Page_Load.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblInformation;
        private readonly TongGrid GridDoc1;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblPassword;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox txtPassword;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK;
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel;

        /// <summary>
        /// 控制提示模式:N 表示单行保存控制; F表示多行保存控制; DF: 表示单据保存控制
        /// </summary>
        public String ControlMode;

        /// <summary>
        /// The button IDs are fixed because client script looks up btnCancel by that ID, and the
        /// grid is set to 300px high and full width.
        /// </summary>
        public HighestPriceControl()
        {
            lblInformation = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblInformation" };
            TongGrid grid = new TongGrid() { ID = "GridDoc1" };
            grid.ColumnSizeable = true;
            grid.Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("300px");
            grid.Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("100%");
            GridDoc1 = grid;
            lblPassword = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label() { ID = "lblPassword" };
            txtPassword = new Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox() { ID = "txtPassword", Text = "", CssClass = "input", TextMode = Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBoxMode.Password };
            // The client Save() result decides whether the click goes on to post back, and
            // Cancel() does the same for the cancel button.
            btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnOK", OnClientClick = "return Save()", CssClass = "t-btn t-btn-imp t-btn-b", ToolTip = "确定(Alt+O)" };
            btnCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnCancel", OnClientClick = "return Cancel();", CssClass = "t-btn t-btn-b", ToolTip = "取消(Alt+C)" };
        }

        protected override void Page_PreLoad()
        {
            this.AddControls(lblInformation);
            this.AddControls(GridDoc1);
            this.lblPassword.AddStyle("font-size:14px;padding:5px;");
            this.AddControls(lblPassword);
            this.txtPassword.AddStyle("height:28px");
            this.AddControls(txtPassword);
            this.AddControls(btnOK);
            this.AddControls(btnCancel);
        }

        [AjaxMethod]
        public static bool PasswordCorrect(string password)
        {
            // It is static so the client can call it without page state, and the service's
            // VerfiyHighestPricePassWord result is returned to the client as is.
            IOutSourcePriceControl outSourcePriceControl = ServiceFactory.getService() as IOutSourcePriceControl;
            return outSourcePriceControl.VerfiyHighestPricePassWord(password);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(HighestPriceControl));
            if (!this.Page.IsPostBack)
            {
                // The browser is told not to cache the page, so each opening makes a new request
                // that reads the session handoff.
                Response.Cache.SetCacheability(HttpCacheability.NoCache);                                      
                
                // The key is the prefix plus the current user name, for example "High_Control" +
                // "u1" for user "u1", and a missing value throws.
                object sessionValue = Ufida.T.SCM.Base.SCMSession.GetSession("High_Control" + Ufida.T.UIP.Privilege.PrivilegeManager.CurrentUserName);
                if (sessionValue == null)
                {
                    throw new Exception("Session Control Is Null");
                }
                // The stored value must be a UFTable, because any other type leaves dt null and
                // the grid binding at the end fails.
                Ufida.T.EAP.Data.UFTable dt = sessionValue as Ufida.T.EAP.Data.UFTable;

                // The entry is removed right after it is read, so a later non-postback load for
                // the same user finds nothing and throws.
                Ufida.T.SCM.Base.SCMSession.Remove("High_Control" + Ufida.T.UIP.Privilege.PrivilegeManager.CurrentUserName);
               

                lblPassword.Text = GetGlobalResourceObject("PU", "Password").ToString();
                ControlMode = Request.QueryString["ControlMode"];
                btnOK.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_OK").ToString();
                btnCancel.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_Cancel").ToString();
                // The tooltips are rebuilt from the localized button texts, which replaces the
                // defaults set in the constructor.
                btnOK.ToolTip = btnOK.Text + "(Alt+O)";
                btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";
                btnOK.CssClass = "t-btn t-btn-imp t-btn-b";
                btnCancel.CssClass = "t-btn t-btn-b";
                string isOccasion = Convert.ToString(GetGlobalResourceObject("OM", "OM_ClientTip_Common_PriceControl_ControlOccasion_Save"));
                // The occasion text defaults to the save wording and changes to the audit wording
                // only when the option returns exactly "AUDIT".
                if ("AUDIT".Equals(SCMOption.GetHPPriceControlOccasionOutSource()))
                {
                    isOccasion = Convert.ToString(GetGlobalResourceObject("OM", "OM_ClientTip_Common_PriceControl_ControlOccasion_Audit"));
                }
                // The comparison ignores case, so "Password" or "NO" also match. A null
                // ControlMode throws, and an unknown value leaves the password controls visible
                // and the information label empty.
                switch (ControlMode.ToLower())
                {
                    case "password":
                        this.lblPassword.Visible = true;
                        this.txtPassword.Visible = true;
                        // The occasion text fills the format placeholder, so the message names
                        // either saving or auditing.
                        lblInformation.Text = string.Format(Convert.ToString(GetGlobalResourceObject("OM", "OM_ClientTip_Common_PriceControl_PassWord")), isOccasion);
                        break;
                    case "no":
                        // In "no" mode the cancel button is hidden on the client and the password
                        // entry is not rendered, which leaves only OK.
                        this.ClientScript.RegisterStartupScript(this.Page.GetType(), "Startup", "<script language='javascript'>document.getElementById('btnCancel').style.display = 'none';</script>");
                        this.txtPassword.Visible = false;
                        this.lblPassword.Visible = false;
                        lblInformation.Text = string.Format(Convert.ToString(GetGlobalResourceObject("OM", "OM_ClientTip_Common_PriceControl_No")), isOccasion);
                        break;
                    case "tip":
                        this.txtPassword.Visible = false;
                        this.lblPassword.Visible = false;
                        lblInformation.Text = this.GetGlobalResourceObject("OM", "OM_ClientTip_Common_PriceControl_Tip").ToString();
                        break;

                }


                // The grid is bound in every mode after the switch, showing the rows from the
                // session table.
                GridDoc1.DataSource = dt.DataTable;
                GridDoc1.DataBind();
            }
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        [AjaxMethod]
        public string GetControlMode()
        {
            // An Ajax call gets a fresh page without Page_Load, so the mode is read from the calling page's URL.
            if (ControlMode == null && HttpContext.Current != null && HttpContext.Current.Request.UrlReferrer != null)
            {
                ControlMode = HttpUtility.ParseQueryString(HttpContext.Current.Request.UrlReferrer.Query)["ControlMode"];
            }
            // Returns null when neither the field nor the referrer query holds a mode.
            return ControlMode;
        }
    }
}
