/*
 * Serves the aging-interval settings dialog of the AR/AP age analysis report. On the first request
 * it builds a grid with order, interval name and days columns and fills it from the report service
 * for the AR or AP flag in the query string. It then registers the class with AjaxPro, and any
 * error goes to the shared exception handler. Client script edits the days and sends the list back
 * through the static UpdateInterval method, which passes it to the same service. The add, delete
 * and exit buttons call client script functions.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;

using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Smart.Web.UI.WebControls;
using Ufida.T.ARAP.Report.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.UI;
using Ufida.T.EAP.WebControls.Grid;
using Utility = AjaxPro.Utility_RWS;

namespace Lanmeria.EAP.RWS.UIP.FI.ARAP.Report.SumRpt.AnalysisRpt
{
    [AjaxNamespace("ARAP_ArapAgeAnalysisIntervalSet")]
    public class ArapAgeAnalysisIntervalSet : PageAspx
    {
        #region controls map

        /// <summary>
        /// Hidden input holding the raw isArFlag query value for client script.
        /// </summary>
        private readonly HtmlInputHidden g_SouceType = new HtmlInputHidden
        {
            ID = "g_SouceType"
        };

        /// <summary>
        /// Editable grid whose row headers are on when it is created; LoadData turns them off after
        /// binding.
        /// </summary>
        private readonly TongGrid sgLanMuSet = new TongGrid
        {
            ID = "sgLanMuSet",
            Height = new Unit("348px"),
            ReadOnly = false,
            FillMargins = false,
            RowHeaderVisible = true,
            Width = new Unit("360px"),
            ActiveCellColor = ColorTranslator.FromHtml("LightSteelBlue"),
            ClientRuntimePath = "",
            ContainerID = "",
            CssPath = "",
            CurrentColumnName = "",
            CurrentRowIndex = -1,
            FrozenAlternatingCellStyleName = "frozenCellStyle",
            FrozenAlternatingRowStyleName = "frozenRowStyle",
            FrozenCellStyleName = "frozenCellStyle",
            FrozenMultirowHeaderXml = "",
            FrozenRowStyleName = "frozenRowStyle",
            FrozenTotalCellStyleName = "frozenCellStyle",
            FrozenTotalRowStyleName = "frozenRowStyle",
            ImgPath = "",
            MouseOverRowStyleName = "",
            SelectedRowStyleName = "",
            StatusBarVisible = false
        };

        private readonly Button btAdd = new Button
        {
            ID = "btAdd",
            UseSubmitBehavior = false,
            OnClientClick = "return ArapAnalysisAdd();"
        };

        private readonly Button btDel = new Button
        {
            ID = "btDel",
            UseSubmitBehavior = false,
            OnClientClick = "return ArapAnalysisDel();"
        };

        /// <summary>
        /// Exit passes the grid's client element, whose ID is the grid ID with "_div" appended.
        /// </summary>
        private readonly Button btExit = new Button
        {
            ID = "btExit",
            UseSubmitBehavior = false,
            OnClientClick = "return ArapAnalysisClose(document.getElementById('sgLanMuSet_div'));"
        };

        protected override void Page_PreLoad()
        {
            AddControls(this.g_SouceType);
            this.sgLanMuSet.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            AddControls(this.sgLanMuSet);
            AddControls(this.btAdd);
            AddControls(this.btDel);
            AddControls(this.btExit);
        }
        #endregion

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Replaces the text of the element with this ID with the localized report title,
            // before the base class completes the load.
            context.AddResults(new ReplaceTextResult
                    {
                Id = "ARAP_Report_AgeAnalysis_Title",
                        Text = GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_Title"),
                    });
            base.Page_LoadComplete(context);
        }


       

        protected void Page_Load(object sender, EventArgs e)
        {
            // Turns off response caching, so each request fetches the current intervals.
            Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            // Grid setup and loading run only on the first request, not on postbacks.
            if (!IsPostBack)
            {
                // An exception during setup is shown to the user, so a failed load is not taken for
                // an empty grid.
                try
                {
                    // InitGrid defines the Order, Interval and Days grid columns, whose names
                    // match the DataTable that SelectTable builds, before LoadData binds that
                    // table.
                    InitGrid();
                    LoadData();
                    ResponseScriptAfter();
                }
                catch (Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
            }
        }

        private void InitGrid()
        {
            // Names of the client script functions called when a cell value changes and when a row
            // is entered.
            sgLanMuSet.OnValueChange = "onValueChangeHandler";
            sgLanMuSet.OnEnterRow = "onEnterHandler";
            TextBoxColumn columnOrder = new TextBoxColumn("Order", HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_Order").ToString());
            columnOrder.DataType = typeof(string).ToString();
            columnOrder.ReadOnly = true;
            columnOrder.Width = Unit.Pixel(50);
            columnOrder.Visible = true;
            sgLanMuSet.Columns.Add(columnOrder);
            TextBoxColumn columnInterval = new TextBoxColumn("Interval", HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_Day2").ToString());
            columnInterval.DataType = typeof(string).ToString();
            columnInterval.ReadOnly = true;
            columnInterval.Width = Unit.Pixel(200);
            columnInterval.Visible = true;
            sgLanMuSet.Columns.Add(columnInterval);
            // Days is the only editable column; it is typed as int and accepts at most five
            // characters.
            TextBoxColumn columnDays = new TextBoxColumn("Days", HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_Day3").ToString());
            columnDays.DataType = typeof(int).ToString();
            columnDays.ReadOnly = false;
            columnDays.Width = Unit.Pixel(100);
            columnDays.Visible = true;
            columnDays.MaxLength = 5;
            columnDays.UserPrompt = string.Empty;
            sgLanMuSet.Columns.Add(columnDays);
            btAdd.Text = HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_BtnAdd").ToString();
            btDel.Text = HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_BtnDel").ToString();
            btExit.Text = HttpContext.GetGlobalResourceObject("ARAP", "ARAP_Report_AgeAnalysis_BtnExit").ToString();
        }

        private void LoadData()
        {
            DataTable dt = SelectTable();
            sgLanMuSet.DataSource = dt;
            sgLanMuSet.DataBind();
            // Hides the row headers after binding, overriding the true value set in the field
            // initializer.
            sgLanMuSet.RowHeaderVisible = false;
        }

        private void ResponseScriptAfter()
        {
            // Registers this type with AjaxPro so that client script can call UpdateInterval.
            Utility.RegisterTypeForAjaxNonDefaultScript(typeof(ArapAgeAnalysisIntervalSet));
            // Copies the query value as an unparsed string, while SelectTable converts the same
            // value to int.
            g_SouceType.Value = Request.QueryString["isArFlag"];
        }
       
       
        /// <summary>
        /// Static AjaxPro entry point: the day list and flag from the client are passed unchanged
        /// to the report service. If the service is not an IArapAgeAnalysisSumRpt, the as-cast
        /// yields null and the call throws NullReferenceException.
        /// </summary>
        [AjaxMethod]
        public static void UpdateInterval(ArrayList arList, int isArFlag)
        {
            (ServiceFactory.getService() as IArapAgeAnalysisSumRpt).UpdateInterval(arList, isArFlag);
        }
        /// <summary>
        /// Reads the stored day values for the given AR/AP flag from the report service.
        /// </summary>
        private ArrayList GetDays(int isArFlag)
        {
            return (ServiceFactory.getService() as IArapAgeAnalysisSumRpt).GetInterval(isArFlag);
        }


        /// <summary>
        /// Asks the service for a display name for each day value; SelectTable pairs the names with
        /// the day values by index.
        /// </summary>
        public ArrayList CalcDays(ArrayList daysList)
        {
            return (ServiceFactory.getService() as IArapAgeAnalysisSumRpt).GetIntervalName(daysList);
        }

        /// <summary>
        /// Builds one row per stored day value, holding a running order number, the interval name
        /// and the day value, all as text.
        /// </summary>
        private DataTable SelectTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Order");
            dt.Columns.Add("Interval");
            dt.Columns.Add("Days");
            // Convert.ToInt32 returns 0 for a missing parameter and throws FormatException on
            // non-numeric text, which the catch in Page_Load handles.
            int isArFlag = Convert.ToInt32(Request.QueryString["isArFlag"]);
            ArrayList aList = GetDays(isArFlag);
            ArrayList intervalList = CalcDays(aList);
            for (int i = 0; i < aList.Count; i++)
            {
                DataRow dr = dt.NewRow();
                // Pads single-digit order numbers with a leading zero: row 1 gets "01", row 9
                // "09", row 10 "10" and row 100 "100".
                if ((i + 1).ToString().Length == 1)
                {
                    dr["Order"] = "0" + (i + 1).ToString();
                }
                else
                {
                    dr["Order"] = (i + 1).ToString();
                }
                // Assumes intervalList has at least as many items as aList; a shorter list throws,
                // which Page_Load shows to the user.
                dr["Interval"] = intervalList[i].ToString();
                dr["Days"] = aList[i].ToString();
                
                dt.Rows.Add(dr);
            }
            return dt;

        }

    }
}
