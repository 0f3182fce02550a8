/*
 * Shows an editable two-column grid of interval names and values for one report field. The grid is
 * built and filled on the first request only. The report name, field key and devValue come from
 * the query string. Interval values come from ICMCommonService.GetInterval, and their display
 * names come from GetIntervalName. The same field key also picks the caption shown in a label.
 * UpdateInterval is exposed through AjaxPro so client script can send the edited list back to the
 * same service.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.UIP.Base;
using System.Collections;
using Ufida.T.CM.Interface;
using Ufida.T.EAP.DataStruct.Context;
using System.Drawing;

namespace Lanmeria.EAP.RWS.UIP.CM.Report
{
    [AjaxNamespace("IntervalSet")]
    public class IntervalSet : PageAspx
    {
        /// <summary>
        /// Caption label. InitGrid appends text to it according to the marketingAchievingData query
        /// value; a value that matches no case leaves the text unchanged.
        /// </summary>
        private readonly Label marketingAchievingData = new Label { ID = "marketingAchievingData" };
        /// <summary>
        /// Editable grid with a row header numbered from 1 and no current row (CurrentRowIndex -1)
        /// at start. InitGrid adds its columns and LoadData binds its rows.
        /// </summary>
        private readonly TongGrid sgLanMuSet = new TongGrid
        {
            ID = "sgLanMuSet",
            Height = 348,
            Width = 360,
            ReadOnly=false,
            FillMargins=false,
            RowHeaderVisible=true,
            ActiveCellColor=Color.LightSteelBlue,
            ClientRuntimePath="",
            ContainerID="",
            CssPath="",			
            CurrentColumnName="",
			CurrentRowIndex=-1,
			FrozenAlternatingCellStyleName="frozenCellStyle",
			FrozenAlternatingRowStyleName="frozenRowStyle",
			FrozenCellStyleName="frozenCellStyle",
			FrozenMultirowHeaderXml="",
			FrozenRowStyleName="frozenRowStyle",
			FrozenTotalCellStyleName="frozenCellStyle",
			FrozenTotalRowStyleName="frozenRowStyle",
			ImgPath="",
			MouseOverRowStyleName="",
			SelectedRowStyleName="",
			StatusBarVisible=false,
			RowHeaderStartIndex = 1
            };
        /// <summary>
        /// These buttons do not submit the form. Each runs a client function, and the value that
        /// function returns decides whether the browser continues the click.
        /// </summary>
        private readonly Button btAdd = new Button { ID = "btAdd", UseSubmitBehavior = false, OnClientClick="return ArapAnalysisAdd();"};
        private readonly Button btDel = new Button { ID = "btDel", UseSubmitBehavior = false, OnClientClick="return ArapAnalysisDel();" };
        private readonly Button btExit = new Button { ID = "btExit", UseSubmitBehavior = false, OnClientClick="return ArapAnalysisClose();" };
        private readonly HiddenField hfSource = new HiddenField { ID = "hfSource" };
        
        protected override void Page_PreLoad()
        {
            AddControls(marketingAchievingData);
            // Sets the resource key the page uses to localize the grid's attributes.
            sgLanMuSet.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            AddControls(sgLanMuSet);
            AddControls(btAdd);
            AddControls(btDel);
            AddControls(btExit);
            AddControls(hfSource);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            

            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// The grid is built and filled only on the first request. Any exception is shown to
        /// the user as an error.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Turns off caching so a reopened dialog asks the server for the intervals again.
            this.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (!IsPostBack)
            {
                try
                {
                    // InitGrid must run before LoadData so the two columns exist when the table is
                    // bound. Their keys "Interval" and "values" match the DataTable column names.
                    InitGrid();
                    LoadData();
                    ResponseScriptAfter();
                }
                catch (System.Exception ex)
                {
                    Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }

            }
        }

        private void InitGrid()
        {
            //取得分析度量值是数量还是金额
            string DevValue = Request.QueryString["devValue"];
            // devValue "1" makes the value column integer ("System.Int32"). Any other value, or a
            // missing one, keeps it decimal ("System.Decimal").
            string StrColumnType = typeof(Decimal).ToString();
            if (DevValue == "1")
            {
                StrColumnType = typeof(int).ToString();
            }
            //分析度量值   int:操作数量 decimal:操作金额
            sgLanMuSet.OnValueChange = "onValueChangeHandler";
            sgLanMuSet.OnEnterRow = "onEnterHandler";
            sgLanMuSet.AfterLoadGrid = "onAfterLoadGrid";

            // The read-only interval name column; users edit only the value column next to it.
            TextBoxColumn column1 = new TextBoxColumn("Interval", "区间段")
            {
                DataType = typeof(string).ToString(),
                ReadOnly = true,
                Width = Unit.Pixel(200),
                Visible = true
            };
            sgLanMuSet.Columns.Add(column1);

            // The editable value column. It takes the integer or decimal type chosen above, shows
            // two decimal places and allows at most 10 characters.
            TextBoxColumn column2 = new TextBoxColumn("values", "区间值")
            {
                DataType = StrColumnType,
                Precision = 2,
                ReadOnly = false,
                Width = Unit.Pixel(100),
                Visible = true,
                MaxLength=10,
                UserPrompt=""
            };
            sgLanMuSet.Columns.Add(column2);

            btAdd.Text = "增加";
            btDel.Text = "删除";
            btExit.Text = "保存";

            // The key used here is the same marketingAchievingData value that SelectTable passes
            // to the service as the field name.
            switch (Request.QueryString["marketingAchievingData"])
            {
                case "VisitVoucherPrice":
                    marketingAchievingData.Text += "客单价";
                    break;
                case "VisitCount":
                    marketingAchievingData.Text += "拜访次数";
                    break;
                case "VoucherCount":
                    marketingAchievingData.Text += "下单次数";
                    break;
                case "VoucherAmount":
                    marketingAchievingData.Text += "下单金额(万元)";
                    break;
                case "VisitCountOrderRate":
                    marketingAchievingData.Text += "拜访次数成单率";
                    break;
                case "VisitVoucherAmount":
                    marketingAchievingData.Text += "拜访客单金额";
                    break;
                case "CurrentReturnAmount":
                    marketingAchievingData.Text += "总回款金额(万元)";
                    break;
                case "CurrentSaleReturnAmount":
                    marketingAchievingData.Text += "当期销售回款金额(万元)";
                    break;
                case "CurrentSaleReturnRate":
                    marketingAchievingData.Text += "当期回款率";
                    break;
                case "CurrentReturnAvgPeriod":
                    marketingAchievingData.Text += "当期回款周期";
                    break;
                case "SaleReturnCount":
                    marketingAchievingData.Text += "退货次数";
                    break;
                case "SaleReturnAmount":
                    marketingAchievingData.Text += "退货金额";
                    break;
                case "SaleReturnRate":
                    marketingAchievingData.Text += "退货率";
                    break;
                case "AvgOrderPeriod":
                    marketingAchievingData.Text += "平均订货周期";
                    break;
                case "AvgVisitFreQuency":
                    marketingAchievingData.Text += "平均拜访频度";
                    break;
            }
            // Registers the page's control styles after the controls are set up.
            new BasePage().RegCtlCss(this);
        }

        private void LoadData()
        {
            DataTable dt = SelectTable();
            sgLanMuSet.DataSource = dt;
            sgLanMuSet.DataBind();
        }
        private void ResponseScriptAfter()
        {
            // Registers this page type with AjaxPro so client script can call UpdateInterval.
            Utility_RWS.RegisterTypeForAjax(typeof(IntervalSet));
        }

        #region 事务
        /// <summary>
        /// Called from client script. It passes the edited list, report name and field name
        /// unchanged to the service and returns nothing to the caller.
        /// </summary>
        [AjaxMethod]
        public static void UpdateInterval(ArrayList arList, string ReportName, string FieldName)
        {
            ServiceFactory.getService<ICMCommonService>().UpdateInterval(arList, ReportName, FieldName);
        }

        private ArrayList GetDays(string ReportName, string FieldName)
        {
            return ServiceFactory.getService<ICMCommonService>().GetInterval(ReportName, FieldName);
        }

        /// <summary>
        /// Passes devValue to GetIntervalName, so the same stored values can get different names
        /// when the measure type differs.
        /// </summary>
        public ArrayList CalcDays(ArrayList daysList, decimal devValue)
        {
            return ServiceFactory.getService<ICMCommonService>().GetIntervalName(daysList, devValue);
        }
        #endregion

        #region 绑定Grid数据
        /// <summary>
        /// Builds one row per stored interval value. The name at the same index in the list from
        /// CalcDays is put beside it. If the name list has fewer items than daysList, the indexing
        /// throws, and Page_Load reports the error.
        /// </summary>
        private DataTable SelectTable()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Interval");
            dt.Columns.Add("values");
            string ReportName = Request.QueryString["ReportName"];
            string FieldName = Request.QueryString["marketingAchievingData"];
            string devValue = Request.QueryString["devValue"];
            ArrayList daysList = GetDays(ReportName, FieldName);//天数
            // decimal.Parse throws if devValue is missing or not numeric; Page_Load shows that
            // exception to the user.
            ArrayList daysNameList = CalcDays(daysList, decimal.Parse(devValue));//天数名称
            // Example: a daysList of 30 and 60 gives two rows, with values "30" and "60" and names
            // taken from daysNameList[0] and daysNameList[1].
            for (int i = 0; i < daysList.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["Interval"] = daysNameList[i].ToString();
                row["values"] = daysList[i].ToString();
                dt.Rows.Add(row);
            }
            return dt;
        }
        #endregion
    }
}
