/*
 * Builds the detail page for a print-center solution from a script div, two text boxes, a button
 * and two query-plan search controls. Page_PreLoad adds every control to the page, and ViewName
 * selects the "PrintCenterDetailView" view. CollectControls hands five of the controls to the page
 * logic under keys that differ from their IDs. The button's server action is exposed as an AjaxPro
 * method, which runs OnButton1Click through ProcessPostData and returns the resulting
 * PageLoadContext.
 */
using System;
using System.Collections.Generic;
using System.Web;
using Ufida.T.BAP.Web.Base;
using Ufida.T.EAP.DataLayer;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.IO;
using Ufida.T.EAP.DataStruct.Privilege;
using Ufida.T.EAP.WebAssist.SearchControl;
using Ufida.T.EAP.SearchControl;
using Lanmeria.EAP.RWS.UIP.FI.FC;
using Ufida.T.UAP.Engines.BE;
using Ufida.T.FI.Main.FI_FCWS;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web;
using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.RWS.Base;
using Ufida.T.EAP.DataLayer.Unit;
using Lanmeria.EAP.RWS.Base.Contexts;

namespace Lanmeria.EAP.RWS.UIP.FI.FC.PrintCenterSM
{
    public partial class SolutionControlDetails : TongPage
    {
        private readonly HtmlGenericControl divScript = new HtmlGenericControl("div") { ID = "divScript" };
        private readonly TextBox txtSqlWhere = new TextBox { ID = "txtSqlWhere" };
        private readonly TextBox txtParas = new TextBox { ID = "txtParas" };
        private readonly Button Button1 = new Button { ID = "Button1", Text = "Button" };
        /// <summary>
        /// The Height and Width set here are repeated as an inline style in Page_PreLoad.
        /// </summary>
        private readonly ReportSearchControl ReportSearchControl_QueryPlan = new ReportSearchControl { ID = "ReportSearchControl_QueryPlan", Height = new Unit("500px"), Width = new Unit("500px") };
        private readonly SimpleSearchControl VoucherSearchControl_QueryPlan = new SimpleSearchControl
        {
            ID = "VoucherSearchControl_QueryPlan",
            IsAutoValidation = true,
            Align = HorizontalAlign.Center,
            SearchStyle = SearchStyle.Simple,
            Visible = true,
            IsFilterSetByGET = true,
            Width = new Unit("428px"),
            Height = new Unit("361px")
        };

        /// <summary>
        /// Both search controls get inline styles that match the sizes set on them at construction.
        /// </summary>
        protected override void Page_PreLoad()
        {
            this.AddControls(divScript);
            this.AddControls(txtSqlWhere);
            this.AddControls(txtParas);
            this.AddControls(Button1);
            ReportSearchControl_QueryPlan.AddStyle("height:500px;width:500px;");
            this.AddControls(ReportSearchControl_QueryPlan);
            VoucherSearchControl_QueryPlan.AddStyle("height:361px;width:428px;");
            this.AddControls(VoucherSearchControl_QueryPlan);
        }


        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }


        protected override string ViewName
        {
            get { return "PrintCenterDetailView"; }
        }


        /// <summary>
        /// Clears the where-clause box only on the first request; on postback its text is not
        /// touched here.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                txtSqlWhere.Text = string.Empty;
            }
        }



        protected override Dictionary<string, Control> CollectControls()
        {
            // These keys are the names the page logic sees, not the control IDs. For example,
            // ReportSearchControl_QueryPlan is reached as "reportQueryPlan" and Button1 as
            // "btnReadySqlWhere". txtSqlWhere is not in this dictionary.
            return new Dictionary<string, Control>
			{
				{"reportQueryPlan", ReportSearchControl_QueryPlan},
				{"voucherQueryPlan", VoucherSearchControl_QueryPlan},
				{"btnReadySqlWhere",Button1 },
				{"txtParas",txtParas},
				{"divScript",divScript}
 			};
            




        }

        /// <summary>
        /// Called from the client through AjaxPro. ProcessPostData receives OnButton1Click as its
        /// handler, and the PageLoadContext it returns is sent back to the caller.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext Button1_Click()
        {
            return ProcessPostData(OnButton1Click);
        }

    }
}
