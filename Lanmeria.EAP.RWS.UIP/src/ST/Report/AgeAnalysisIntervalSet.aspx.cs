/*
 * Shows an editable grid of aging intervals for the flag passed as isArFlag in the query string,
 * and sends changes back through AjaxPro. On first load, InitGrid defines two columns and the
 * button captions. LoadData then fetches day counts from IAgeAnalysisSumRpt, pairs each with an
 * interval name from the same service, and binds the rows. ResponseScriptAfter registers the page
 * type for AjaxPro and copies the flag into a hidden field for the client. Client script calls
 * UpdateInterval to save; the three buttons act only through client functions.
 */
using AjaxPro;
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using System.Web;
using System.Data;
using System.Collections;
using Ufida.T.EAP.WebControls.Grid;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.ST.Report.Interface;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.Aop;

namespace Lanmeria.EAP.RWS.UIP.ST.Report
{
    [AjaxNamespace("AgeAnalysisIntervalSet")]
    public class AgeAnalysisIntervalSet : PageAspx
    {
        /// <summary>
        /// The grid is 360 by 348 pixels with row headers numbered from 1. Its columns are added at
        /// run time in InitGrid.
        /// </summary>
        private readonly TongGrid sgLanMuSet = new TongGrid()
        {
            ID = "sgLanMuSet",
            Height = new Unit(348d, UnitType.Pixel),
            ReadOnly = false,
            FillMargins = false,
            RowHeaderVisible = true,
            Width = new Unit(360d, UnitType.Pixel),
            ActiveCellColor = System.Drawing.Color.LightSteelBlue,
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
            StatusBarVisible = false,
            RowHeaderStartIndex = 1
        };

        /// <summary>
        /// UseSubmitBehavior is false and the client handler's return value decides whether the
        /// click goes further.
        /// </summary>
        private readonly Button btAdd = new Button()
        {
            ID = "btAdd",
            UseSubmitBehavior = false,
            OnClientClick = "return ArapAnalysisAdd();"
        };

        private readonly Button btDel = new Button()
        {
            ID = "btDel",
            UseSubmitBehavior = false,
            OnClientClick = "return ArapAnalysisDel();"
        };

        private readonly Button btExit = new Button()
        {
            ID = "btExit",
            UseSubmitBehavior = false,
            OnClientClick = "return ArapAnalysisClose();"
        };

        /// <summary>
        /// Holds the isArFlag query value for client script.
        /// </summary>
        private readonly HiddenField hfSource = new HiddenField()
        {
            ID = "hfSource"
        };

        protected override void Page_PreLoad()
        {
            // Attaches the resource key used to localize the grid.
            sgLanMuSet.Attributes.Add("meta:resourcekey", "sgLanMuSetResource1");
            AddControls(sgLanMuSet);
            AddControls(btAdd);
            AddControls(btDel);
            AddControls(btExit);
            AddControls(hfSource);
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // No-cache is set on every request, but the grid is built and filled only on the first
            // one.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (!IsPostBack)
            {
                try
                {
                    // The columns must exist before LoadData binds the table, and AjaxPro
                    // registration follows.
                    InitGrid();
                    LoadData();
                    ResponseScriptAfter();
                }
                catch (Exception ex) { Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this); }
            }
        }
        
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        private void InitGrid()
        {
            // Names of client functions the grid calls on value change, row entry and after load.
            sgLanMuSet.OnValueChange = "onValueChangeHandler";
            sgLanMuSet.OnEnterRow = "onEnterHandler";
            sgLanMuSet.AfterLoadGrid = "onAfterLoadGrid";
            // The Interval column shows the computed name read-only. The Days column is an
            // editable integer of at most 5 characters, so up to 99999.
            var colInterval = new TextBoxColumn("Interval", "起止天数")
            {
                DataType = typeof(System.String).ToString(),
                ReadOnly = true,
                Width = Unit.Pixel(200),
                Visible = true
            };
            sgLanMuSet.Columns.Add(colInterval);
            var colInventoryCode = new TextBoxColumn("Days", "总天数")
            {
                DataType = typeof(System.Int32).ToString(),
                ReadOnly = false,
                Width = Unit.Pixel(100),
                Visible = true,
                MaxLength = 5,
                UserPrompt = string.Empty
            };
            sgLanMuSet.Columns.Add(colInventoryCode);
            btAdd.Text = "增加";
            btDel.Text = "删除";
            btExit.Text = "退出";

            var bp = new BasePage();
            bp.RegCtlCss(this);
        }

        private void LoadData()
        {
            DataTable dt = this.SelectTable();
            // The table's Interval and Days columns match the keys of the two grid columns.
            sgLanMuSet.DataSource = dt;
            sgLanMuSet.DataBind();
        }

        private void ResponseScriptAfter()
        {
            // Registration makes UpdateInterval callable from client script.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(AgeAnalysisIntervalSet));
            // The raw query value is copied and may be null when the parameter is absent.
            hfSource.Value = this.Request.QueryString["isArFlag"];
        }

        /// <summary>
        /// Passes the client's list and identifiers straight to the report service with no checking
        /// here.
        /// </summary>
        [AjaxMethod]
        public void UpdateInterval(ArrayList arList, int isArFlag,string taskSessionID,string solutionID)
        {
            IAgeAnalysisSumRpt service = ServiceFactory.getService() as IAgeAnalysisSumRpt;
            service.UpdateInterval(arList, isArFlag, taskSessionID, solutionID);
        }

        /// <summary>
        /// 获得区间天数
        /// </summary>
        /// <param name="isArFlag"></param>
        /// <returns></returns>
        private ArrayList GetDays(int isArFlag)
        {
            ArrayList alDays;
            // Reads the stored interval day counts for the given flag from the report service.
            IAgeAnalysisSumRpt service = ServiceFactory.getService() as IAgeAnalysisSumRpt;
            alDays = service.GetInterval(isArFlag);
            return alDays;
        }

        /// <summary>
        /// 计算天数和显示天数拼装
        /// </summary>
        /// <param name="daysList"></param>
        /// <returns>显示天数</returns>
        public ArrayList CalcDays(ArrayList daysList)
        {
            ArrayList d;
            IAgeAnalysisSumRpt service = ServiceFactory.getService() as IAgeAnalysisSumRpt;
            // The report service builds the display names from the day list.
            d= service.GetIntervalName(daysList);
            return d;
        }

        /// <summary>
        /// 生成列表存储区域、天数
        /// </summary>
        /// <returns></returns>
        private DataTable SelectTable()
        {
            // 获得区间名称和区间输入框
            DataTable dt = new DataTable();
            dt.Columns.Add("Interval");
            dt.Columns.Add("Days");

            // A missing isArFlag converts to 0. Non-numeric text throws FormatException, which
            // Page_Load's catch handles.
            int isArFlag = Convert.ToInt32(Request.QueryString["isArFlag"]);
            ArrayList alDays = this.GetDays(isArFlag); // 从数据库查出的天数
            ArrayList alCalcs = this.CalcDays(alDays); // 根据天数算出的区间名称和天数
            // Rows follow alDays, and alCalcs is read at the same index, so it needs at least as
            // many entries. For example, three day counts give three rows, each pairing the name
            // at i with the days at i.
            for (int i = 0; i < alDays.Count; ++i)
            {
                DataRow temp = dt.NewRow();
                temp["Interval"] = alCalcs[i].ToString();
                temp["Days"] = alDays[i].ToString();
                dt.Rows.Add(temp);
            }
            return dt;
        }

    }
}
