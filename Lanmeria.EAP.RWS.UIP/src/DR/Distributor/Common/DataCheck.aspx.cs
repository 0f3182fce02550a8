/*
 * Shows a table handed over through the session in a grid. On the first request Page_Load reads a
 * UFTable stored under "DI_Common_DataCheck" plus the current user ID and lays out the grid
 * columns from the column set named in the query string. It then binds the table and deletes the
 * session entry. Page_PreLoad hands the grid and the button to the base page before this runs.
 */
using System;
using System.Data;
using System.Web;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SCM.Base;
using Ufida.T.UIP.Util;
using Ufida.T.BAP.UIP_RWS.Util;
using Ufida.T.EAP.ErrorInfo;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

namespace Lanmeria.EAP.RWS.UIP.DR.Distributor.Common
{
    public partial class DataCheck : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {

        public string ColumnSetName;

        #region User Designer Events

        protected override void Page_PreLoad()
        {

            AddControls(this.grid);

            AddControls(this.btnCancel);

        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {

            base.Page_LoadComplete(context);

        }

        protected void Page_Load(Object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                Response.Cache.SetCacheability(HttpCacheability.NoCache);
                // The key ends with the user ID, so whatever fills this page must store its table
                // under the same key for the same user first; with nothing stored the page throws.
                object objTable = SCMSession.GetSession("DI_Common_DataCheck" + Ufida.T.BAP.Base.BusinessContext.Current.UserInfo.UserID);
                if (objTable == null)
                {
                    throw new Exception("Session Control Is Null");
                }
                UFTable table = objTable as Ufida.T.EAP.Data.UFTable;
                // A missing or empty ColumnSetName falls back to "MPDataCheck", which is then
                // passed as both name arguments of SetGridColumns.
                this.ColumnSetName = Request.QueryString["ColumnSetName"];
                if (string.IsNullOrEmpty(ColumnSetName))
                {
                    ColumnSetName = "MPDataCheck";
                }
                //确定
                btnCancel.Text = this.GetGlobalResourceObject("UA", "UA_Common_ClientTip_OK").ToString();
                this.btnCancel.ToolTip = this.btnCancel.Text + "(Alt+O)";

                ColumnSetHelp.SetGridColumns(grid, Ufida.T.BAP.Base.BusinessContext.Current.UserInfo.UserID, ColumnSetName, ColumnSetName, "", "", "");
                this.grid.ColumnSizeable = true;
                this.grid.DataSource = table.DataTable;
                this.grid.DataBind();
                // Removal comes after binding, so each stored table is shown once; a later
                // first-time load for that user finds nothing and throws at the null check.
                SCMSession.Remove("DI_Common_DataCheck" + Ufida.T.BAP.Base.BusinessContext.Current.UserInfo.UserID);
            }
        }

        private readonly TongGrid grid = new TongGrid
        {
            ID = "grid",
            Height = new Unit("100%"),
            Width = new Unit("100%")
        };

        private readonly Button btnCancel = new Button
        {
            ID = "btnCancel",
            OnClientClick = "return Cancel()"
        };
        #endregion
    }
}
