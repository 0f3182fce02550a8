/*
 * Serves the second step of creating reports from one or more form-report templates. It reads the
 * chosen template IDs from session, merges their keywords, and builds a search control whose
 * filters are those keywords. Page_PreLoad adds the tab strip, multipage, search control and back
 * button. Page_Load then sets shared fields such as templateId, mode and the script paths, and on
 * the first request InitForm fills the keyword lists, the search plan and startPeriod; filter
 * values are set only when the search control raises PreRenderFilterControl. Page_LoadComplete
 * writes the string fields into the page template, and the AjaxPro methods answer client calls for
 * period lists, duplicate-report checks, back navigation and task registration.
 */
namespace Lanmeria.EAP.RWS.UIP.TUFO.FormReport
{
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Lanmeria.EAP.RWS.Base.Results;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Aop.Server;
    using Ufida.T.EAP.CommonInterface.SystemManagement;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.Mutex.Interface;
    using Ufida.T.EAP.Print.Utils;
    using Ufida.T.EAP.QueryExt.DTO;
    using Ufida.T.EAP.SearchControl;
    using Ufida.T.EAP.UFWeb.UI;
    using Ufida.T.EAP.WebControls;
    using Ufida.T.SM.AccountInfo.DTO;
    using Ufida.T.SM.AccountOption.Interface;
    using Ufida.T.SM.DTO.MultiCompany;
    using Ufida.T.SM.FunctionEnableSetting.Interface;
    using Ufida.T.SM.Interface.MultiCompany;
    using Ufida.T.SM.PeriodSetting.DTO;
    using Ufida.T.SM.PeriodSetting.Interface;
    using Ufida.T.TUFO.FormReport.DTO;
    using Ufida.T.TUFO.FormReport.Interface;
    using Ufida.T.TUFO.FormReport.UIP;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Text;
    using System.Web;
    using Ufida.T.EAP.Data;

    /// <summary>
    /// Client script reaches the AjaxMethod members of this page under the SearchCreateStep2
    /// namespace once Page_Load registers the type.
    /// </summary>
    [AjaxPro.AjaxNamespace("SearchCreateStep2")]
    public class SearchCreate_Step2 : FormReportControlerBase
    {
        /// <summary>
        /// Each service field is resolved when the page object is constructed. The as-cast leaves a
        /// field null if the returned object does not implement the interface.
        /// </summary>
        protected IPeriodService periodService = ServiceFactory.getService() as IPeriodService;

        /// <summary>
        /// Supplies both the full keyword dictionary and the per-template keyword lists used for
        /// filters, script arrays and duplicate-report checks.
        /// </summary>
        protected IKeyWords keyWordsService = ServiceFactory.getService() as IKeyWords;

        /// <summary>
        /// Used by the keydeptname filter to read the company name from the first row of
        /// GetModifyAccount.
        /// </summary>
        protected IAccount _IAccount = ServiceFactory.getService() as IAccount;

        protected IFunctionEnable functionEnableService = ServiceFactory.getService() as IFunctionEnable;

        /// <summary>
        /// Read once per InitSearchCtrl call for the ContainsWithoutAccount option, which decides
        /// the default of the keyproof checkbox.
        /// </summary>
        protected IAccountOptionService accountOptionService = ServiceFactory.getService() as IAccountOptionService;

        /// <summary>
        /// 默认打开报表账套年月区间
        /// </summary>
        protected PeriodDTO startPeriod = new PeriodDTO();

        /// <summary>
        /// Comma-separated template IDs copied from the session key allTemplateIds. It stays empty
        /// when that key is absent, and then InitPageForm loads no keywords.
        /// </summary>
        protected string templateId = string.Empty;

        /// <summary>
        /// HTML rows written into the template. GetKeyWords fills it with a hint message only when
        /// the selected templates have no keywords.
        /// </summary>
        protected string KeyWordsTable = string.Empty;

        protected string pageTitle = string.Empty;

        /// <summary>
        /// Script text declaring keysQuery, the array of keyword names alone, built by GetKeyWords.
        /// </summary>
        protected string keyStr = string.Empty;

        /// <summary>
        /// Script text declaring keys, which holds five fixed report fields followed by the keyword
        /// names, built by GetKeyWords.
        /// </summary>
        protected string findkeyStr = string.Empty;

        /// <summary>
        /// Lower-cased pageFlag query value, which falls back to query when the value is empty.
        /// </summary>
        protected string pageFlag = string.Empty;

        /// <summary>
        /// HTML-encoded template name shown on the page. It comes from the templateName query value
        /// and is replaced by the stored name when exactly one template is chosen.
        /// </summary>
        protected string typeName = string.Empty;

        protected string source = string.Empty;

        protected string billOneHelperJsPath = string.Empty;

        protected string billOneJsPath = string.Empty;

        protected string windowbaseJsPath = string.Empty;

        /// <summary>
        /// Read from the mode query value with 0 as fallback; InitForm shows the back button only
        /// for mode 2.
        /// </summary>
        protected int mode;

        /// <summary>
        /// True when templateId contains a comma, that is, when more than one template was
        /// selected.
        /// </summary>
        protected bool isMoreIds;

        /// <summary>
        /// Script path written into the template to start client initialisation. It is set only on
        /// the branch of InitRelyJs where the browser check passes.
        /// </summary>
        protected string onload = string.Empty;

        /// <summary>
        /// Every keyword definition, used by GetKeyName to find display titles; it is sorted by ID
        /// after loading.
        /// </summary>
        private List<ReportKeyWordsDTO> KeyList = new List<ReportKeyWordsDTO>();

        /// <summary>
        /// Keywords of the selected templates, merged without duplicate names and sorted by SortId.
        /// Its order drives the script arrays, the search plan items and the filter defaults.
        /// </summary>
        private List<ReportKeyWordsDataDTO> Datalist = new List<ReportKeyWordsDataDTO>();

        /// <summary>
        /// Back button whose text is replaced from resources in InitForm. It stays hidden unless
        /// mode is 2.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnBack = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button()
        {
            ID = "btnBack",
            CssClass = "btn_normal",
            Text = "btnBack"
        };

        /// <summary>
        /// Asked by HasSameReport whether a report already exists for a template and a set of
        /// keyword values.
        /// </summary>
        private IReportInterface _IReportInterface = ServiceFactory.getService() as IReportInterface;

        /// <summary>
        /// Gives HasSameReport the template name to report back when a duplicate is found.
        /// </summary>
        private ITemplateInterface _ITemplateInterface = ServiceFactory.getService() as ITemplateInterface;

        // 多账套UI
        private readonly TabStrip FormRptTab = new TabStrip
        {
            ID = "FormRptTab",
            MultiPageID = "RadMultiPage1",
            Skin = "Ufida",
            Height = new Unit("20px"),
            SelectedIndex = 0,
            Width = new Unit("100%"),
            BorderWidth = new Unit("0px")
        };

        /// <summary>
        /// Tied to FormRptTab through MultiPageID; its single PageView1 is the page that Tab1 names
        /// in PageViewID.
        /// </summary>
        private readonly MultiPage RadMultiPage1 = new MultiPage
        {
            ID = "RadMultiPage1",
            SelectedIndex = 0
        };

        /// <summary>
        /// Only tab of the strip. Its text is replaced from resources in InitForm, and InitPageForm
        /// makes a click call HandleTab1Click on the client.
        /// </summary>
        private readonly Tab Tab1 = new Tab
        {
            ID = "Tab1",
            Text = "查询",
            Width = Unit.Parse("80px"),
            Height = Unit.Parse("20"),
            PageViewID = "PageView1"
        };

        private readonly PageView PageView1 = new PageView
        {
            ID = "PageView1"
        };

        //查询控件初始化
        private readonly SimpleSearchControl searchctrl = new SimpleSearchControl
        {
            ID = "searchctrl"
        };


        /// <summary>
        /// 页面加载之前，添加控件到页面
        /// </summary>
        protected override void Page_PreLoad()
        {
            // 多账套 UI
            FormRptTab.Tabs.Add(Tab1);
            // Adding the controls here, ahead of Page_Load, lets InitForm and the search-control
            // event configure controls that are already on the page. Tab1 and PageView1 are put
            // into their containers before the containers are added.
            AddControls(FormRptTab);
            RadMultiPage1.PageViews.Add(PageView1);
            AddControls(RadMultiPage1);
            AddControls(searchctrl);
            AddControls(btnBack);
        }

        /// <summary>
        /// 页面加载完成后，替换模板里对应的内容
        /// </summary>
        /// <param name="context">页面输出内容</param>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Each result pairs a placeholder Id in the page template with its replacement text.
            // The fields set during Page_Load and InitForm must therefore hold their final values
            // before this method runs.
            context.AddResults(new ReplaceTextResult {
                Id = "pageTitle",
                Text = pageTitle
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "ThemeName",
                Text = base.ThemeName
            });
            // This text comes from the Voucher global resource file, unlike the FP keys, which are
            // read through GetResourceName.
            context.AddResults(new ReplaceTextResult {
                Id = "Voucher8012",
                Text = GetGlobalResourceObject("Voucher", "Voucher8012")
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "billOneJsPath",
                Text = billOneJsPath
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "billOneHelperJsPath",
                Text = billOneHelperJsPath
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "onload",
                Text = onload //激活js初始化
            });
            // The Id is the expression text itself, so the template placeholder must use exactly
            // this string.
            context.AddResults(new ReplaceTextResult 
            {
                Id = "base.CurrentOperatorType.ToString()",
                Text = base.CurrentOperatorType.ToString()
            });
            context.AddResults(new ReplaceTextResult 
            { 
                Id = "base.CurrentSubSys.ToString()",
                Text = base.CurrentSubSys.ToString()
            });
            context.AddResults(new ReplaceTextResult
            {
                Id = "keyStr",
                Text = keyStr
            });
            context.AddResults(new ReplaceTextResult 
            { 
                Id = "findkeyStr",
                Text = findkeyStr
            });
            //窗口包引用
            context.AddResults(new ReplaceTextResult 
            {
                Id = "windowbaseJsPath",
                Text = windowbaseJsPath
            });
            //输出关键字内容
            context.AddResults(new ReplaceTextResult 
            {
                Id = "KeyWordsTable",
                Text = KeyWordsTable
            });
            //资源内容输出
            context.AddResults(new ReplaceTextResult 
            {
                Id = "FP0208",
                Text = GetResourceName("FP0208")
            });
            // On a postback InitForm does not run, so templateId here is still reread from session
            // by Page_Load, while InitForm-only fields keep their initial values.
            context.AddResults(new ReplaceTextResult 
            {
                Id = "templateId",
                Text = templateId
            });
            // pageFlag is empty on postbacks because only InitPageForm sets it.
            context.AddResults(new ReplaceTextResult 
            {
                Id = "pageFlag",
                Text = pageFlag
            });
            context.AddResults(new ReplaceTextResult {
                Id = "typeName",
                Text = typeName
            });
            context.AddResults(new ReplaceTextResult 
            {
                Id = "source",
                Text = source
            });
            context.AddResults(new ReplaceTextResult 
            {
                Id = "FPCommon02",
                Text = GetResourceName("FPCommon02")
            });
            // Base processing runs after this page has queued its own replacements.
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 页面加载时的处理方法
        /// 根据模板ID获取模板的关键字，添加到页面
        /// T+切换账套 重新刷新
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //底层创建按钮关键js包引入
            InitRelyJs();
            // HtmlEncode turns markup characters in the query value into entities before the name
            // reaches the page.
            typeName = Server.HtmlEncode(HttpGetter.GetString("templateName"));
            // The second argument, 0, is the fallback value, and 0 hides the back button in
            // InitForm.
            mode = HttpGetter.GetInt("mode", 0);
            // The template IDs come from session, not from the query string. Without that key
            // templateId stays empty and no keywords are loaded.
            if(TPContext.Current.Session["allTemplateIds"] != null)
            {
                templateId = TPContext.Current.Session["allTemplateIds"].ToString();
            }
            // Example: "12,15" gives IndexOf 2, so isMoreIds is true; "12" gives -1, so it is
            // false.
            isMoreIds = !(templateId.IndexOf(",") == -1);
            // Registration exposes the AjaxMethod members to client script on this page.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(SearchCreate_Step2));
            // Form setup runs only on the first request, not on postbacks.
            if(!(this.Page.IsPostBack))
            {
                InitForm();
            }
        }

        /// <summary>
        /// Chooses client script paths by TUFOPrintHelper's browser check. When the check fails,
        /// only windowbase.js under js is used and the BillOne scripts and onload stay empty. When
        /// it passes, the FormReport_New windowbase, both BillOneHelper scripts and the onload
        /// script are set.
        /// </summary>
        private void InitRelyJs()
        {
            if(TUFOPrintHelper.IsTplusBrowser() == false)
            {
                //JS主要前缀
                windowbaseJsPath = @"js/windowbase.js";
                // The early return leaves the other three paths empty, so their template
                // placeholders are replaced with empty text.
                return;
            }
            windowbaseJsPath = @"FormReport_New/windowbase.js";
            billOneHelperJsPath = @"js/BillOneHelper/BillOneHelper.js";
            billOneJsPath = @"js/BillOneHelper/BillOne.js";
            onload = @"FormReport_New/onloadJs/onload.js";
        }

        /// <summary>
        /// 初始化报表查询页面
        /// </summary>
        protected override void InitForm()
        {
            // The order below matters. InitPageForm fills Datalist and KeyList, which GetKeyWords
            // and InitSearchControl1 then read. GetAccountYear loads startPeriod after the handler
            // is attached but before the control renders, and the handler reads that value when
            // filling the filters.
            Tab1.Text = GetResourceName("FPTool0011");
            //页面对象初始化
            InitPageForm();
            //获取关键字
            GetKeyWords();
            //初始化查询控件方案
            InitSearchControl1();
            ((SimpleSearchControl)searchctrl).PreRenderFilterControl += new EventHandler(
                searchctrl_PreRenderFilterControl);
            //获取账套年份
            GetAccountYear();
            //返回按钮初始化
            btnBack.Attributes.Add("onmouseover", "this.className='btn_hover'");
            // The hover and press handlers swap the CSS class between btn_hover and btn_normal on
            // the client.
            btnBack.Attributes.Add("onMouseOut", "this.className='btn_normal'");
            btnBack.Attributes.Add("onmousedown", "this.className='btn_normal'");
            btnBack.Text = GetResourceName("FPCommon21");
            // Only mode 2 shows the back button; any other value, including the fallback 0, hides
            // it.
            if(mode != 2)
            {
                btnBack.Visible = false;
            }
        }

        /// <summary>
        /// 初始化页面元素
        /// </summary>
        private void InitPageForm()
        {
            //单个模板查询且账套不为空，省去模板搜索
            if (templateId.IndexOf(",") == -1)
            {
                // With a single template ID, the stored template name is looked up to replace the
                // query-supplied typeName.
                ReportTemplateBasicDTO template = ((ServiceFactory.getService()) as ITemplateInterface).GetTemplateBasicByID(templateId);
                // The stored name is used only when it is longer than one character; otherwise the
                // query value stays.
                if (template != null && template.Name.Length > 1)
                {
                    typeName = Server.HtmlEncode(template.Name);
                }
            }
            // Keyword loading needs at least one character of IDs. An empty templateId leaves
            // KeyList and Datalist as the empty lists from their initialisers.
            if(templateId.Length >= 1)
            {
                KeyList = keyWordsService.GetAllKeyWords();
                if (!isMoreIds)
                    Datalist = keyWordsService.GetTemplateKeyWords(templateId);
                else
                {
                    // The first template's keywords seed Datalist. Later templates add only
                    // keywords whose names are not already present, compared case-insensitively in
                    // the current culture. Example: template A has KeyYear and KeyMonth, template
                    // B has keyyear and KeyDeptName, and the result is KeyYear, KeyMonth,
                    // KeyDeptName.
                    string[] templateIds = templateId.Split(',');
                    for(int i = 0; i < templateIds.Length; i++)
                    {
                        if(i == 0)
                            Datalist = keyWordsService.GetTemplateKeyWords(templateIds[i]);
                        else
                        {
                            List<ReportKeyWordsDataDTO> templateKeyWords = keyWordsService.GetTemplateKeyWords(templateIds[i]);
                            foreach (ReportKeyWordsDataDTO keyWord in templateKeyWords)
                            {
                                bool isNewKey = true;
                                foreach (ReportKeyWordsDataDTO listedKeyWord in Datalist)
                                {
                                    if (listedKeyWord.KeyName.Equals(keyWord.KeyName, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        isNewKey = false;
                                        break;
                                    }
                                }
                                if(isNewKey)
                                    Datalist.Add(keyWord);
                            }
                        }
                    }
                }
                // KeyList is ordered by ID and Datalist by SortId through the Reverser comparer.
                // In the merged list each name keeps the entry, and so the SortId, from the first
                // template that had it.
                Reverser<ReportKeyWordsDTO> reverser = new Reverser<ReportKeyWordsDTO>(new ReportKeyWordsDTO(), "ID");
                KeyList.Sort(reverser);
                Reverser<ReportKeyWordsDataDTO> reverser2 = new Reverser<ReportKeyWordsDataDTO>(new ReportKeyWordsDataDTO(), "SortId");
                Datalist.Sort(reverser2);
            }
            // 给主菜单加事件onclick
            Tab1.Attributes.Add("onclick", "HandleTab1Click()");
            // 设置页面类型 查询与新增
            pageFlag = HttpGetter.GetString("pageFlag").ToLower();
            // An empty pageFlag query value falls back to query mode.
            if (pageFlag.Length < 1)
            {
                pageFlag = "query";
            }
            source = HttpGetter.GetString("source");
            pageTitle = GetResourceName("FPtitle028");

            // Both selected indexes are reset to 0, so the single tab and its page view show
            // together.
            Tab1.Visible = true;
            FormRptTab.SelectedIndex = 0;
            RadMultiPage1.SelectedIndex = 0;
        }

        /// <summary>
        /// 查询控件输出前初始化各关键字控件
        /// </summary>
        private void searchctrl_PreRenderFilterControl(object sender, EventArgs e)
        {
            // Filter values are filled at render time, after the DataBind in InitSearchControl1
            // has created one filter control per keyword.
            InitSearchCtrl(searchctrl);
        }

        /// <summary>
        /// 查询控件的初始化方法，循环查询控件上的所有的处理对象，初始化查询控件
        /// </summary>
        /// <param name="searchControl"></param>
        private void InitSearchCtrl(SimpleSearchControl searchControl)
        {
            // One Random instance serves all generated item IDs in this call; each ID is a number
            // from 1 to 99 as text.
            Random ran = new Random();
            UFTable uFTable = new UFTable();
            RefComboBox objDictYear = new RefComboBox();

            // The enable year and period arrive as one dot-separated string, split here into a
            // year part and a period part.
            string[] yeararray = this.periodService.GetEnableYearAndPeriod().Split(new char[] { '.' });

            // A value of -1 marks the year and period as not yet set.
            int _TemplateYear = -1;
            int _TemplatePeriod = -1;
            if (yeararray.Length != 0)
            {
                _TemplateYear = Convert.ToInt32(yeararray[0]);
                _TemplatePeriod = Convert.ToInt32(yeararray[1]);
            }

            // When the template year is not later than the account's current year, it is raised to
            // that year and takes its period too. When it is later, only the period comes from
            // startPeriod. Example: enable value 5.4 with startPeriod year 7 and period 3 gives
            // year 7 and period 3; enable value 9.4 gives year 9 and period 3.
            if (_TemplateYear <= startPeriod.CurrentYear)
            {
                _TemplateYear = startPeriod.CurrentYear;
                _TemplatePeriod = startPeriod.CurrentPeriod;
            }
            else//T+将可用期间默认属性改为2014年，则系统日期在此年度则无法默认：用当前日期实际年。则进入帐期从当前年，账期开始
            {
                _TemplatePeriod = startPeriod.CurrentPeriod;
            }

            //获取是否必录凭证号
            AccInformationDTO _accInfo = accountOptionService.GetAccountInfo(
                string.Empty, "ContainsWithoutAccount");

            // Each keyword picks its filter control by the same KeyName that InitSearchControl1
            // used as FieldName. Names without a case here leave the control as bound.
            foreach (ReportKeyWordsDataDTO item in Datalist)
            {
                switch (item.KeyName.ToLower())
                {
                    case "keyproof"://表头必录凭证号
                        // The proof checkbox starts cleared and is ticked only when the
                        // ContainsWithoutAccount option value is the string 1.
                        CheckBox _CheckBox = (CheckBox)searchControl.FilterControls[item.KeyName]
                            .SearcherControl1;
                        _CheckBox.Checked = false;
                        if (_accInfo.Value == "1")
                        {
                            _CheckBox.Checked = true;
                        }
                        continue;

                    case "keyyear"://会计年
                        uFTable = periodService.GetYears();
                        objDictYear = (RefComboBox)searchControl.FilterControls[item.KeyName].
                            SearcherControl1;

                        // The client handler onYearComboClickHandler is attached even when the
                        // item list is not rebuilt.
                        objDictYear.OnComboClick = "onYearComboClickHandler";
                        // Year options are built only when the combo has no items yet, so a
                        // control that already holds items keeps them and its text.
                        if (objDictYear != null && uFTable != null && uFTable.DataTable != null && (objDictYear.EnumItems == null || objDictYear.EnumItems.Count == 0))
                        {
                            objDictYear.ShowRefButton = false;
                            objDictYear.ShowComboButton = true;
                            IList<EnumItem> list = new List<EnumItem>();
                            foreach (DataRow row in uFTable.DataTable.Rows)//年月
                            {
                                // Only years from the account's current year onward are offered;
                                // column 0 of the years table holds the year.
                                if (startPeriod.CurrentYear <= Convert.ToInt32(
                                    row[0]))//获取账套年份等于或大于账套年份的帐期 7006
                                {
                                    EnumItem _aa = new EnumItem();
                                    // EnumId and Id are random numbers from 1 to 99 as text, while
                                    // Code and Name both carry the year.
                                    _aa.EnumId = ran.Next(1, 100).ToString();
                                    _aa.Code = row[0].ToString();
                                    _aa.Name = row[0].ToString();
                                    _aa.Id = ran.Next(1, 100).ToString();
                                    list.Add(_aa);
                                }
                            }
                            objDictYear.EnumItems = list;
                            objDictYear.EnumName = item.KeyName;
                            objDictYear.AutoLoadData = false;
                            // The default year is the template year when the login date falls in
                            // an earlier year, and the login year otherwise. Example: template
                            // year 9 with login year 8 gives 9; login year 10 gives 10.
                            if (periodService.GetYear(CurrentUser.LoginDate) < _TemplateYear)
                            {
                                objDictYear.Text = _TemplateYear.ToString();
                            }
                            else
                            {
                                objDictYear.Text = periodService.GetYear(CurrentUser.
                                    LoginDate).ToString();//会计年赋初值为当前登录日期年份
                            }
                        }
                        continue;
                    case "keymonth"://会计右下拉月份
                        // Periods of the user's accountant year feed the month list. The years
                        // table is read here only for the null checks below.
                        List<PeriodDTO> AccountPriod =
                            periodService.GetPeriodOnlyList(CurrentUser.AccountantYear) as List<PeriodDTO>;
                        uFTable = periodService.GetYears();
                        objDictYear = (RefComboBox)searchControl.FilterControls[item.KeyName].
                            SearcherControl1;
                        if (objDictYear != null && uFTable != null && uFTable.DataTable != null && (objDictYear.EnumItems == null || objDictYear.EnumItems.Count == 0))
                        {
                            objDictYear.ShowRefButton = false;
                            objDictYear.ShowComboButton = true;
                            IList<EnumItem> list = new List<EnumItem>();
                            foreach (PeriodDTO PriodDTO in AccountPriod)
                            {
                                // When the accountant year is later than the template year, every
                                // period is listed; otherwise only periods from the template
                                // period onward are listed. Example: template period 3 with
                                // periods 1 to 12 lists 3 through 12.
                                if (CurrentUser.AccountantYear > _TemplateYear)//年份大于模板年的月份都显示 7006
                                {
                                    EnumItem _aa = new EnumItem();
                                    _aa.EnumId = ran.Next(1, 100).ToString();
                                    _aa.Code = PriodDTO.CurrentPeriod.ToString();
                                    _aa.Name = PriodDTO.CurrentPeriod.ToString();
                                    _aa.Id = ran.Next(1, 100).ToString();
                                    list.Add(_aa);
                                }
                                else if (PriodDTO.CurrentPeriod >= _TemplatePeriod)
                                {
                                    EnumItem _aa = new EnumItem();
                                    _aa.EnumId = ran.Next(1, 100).ToString();
                                    _aa.Code = PriodDTO.CurrentPeriod.ToString();
                                    _aa.Name = PriodDTO.CurrentPeriod.ToString();
                                    _aa.Id = ran.Next(1, 100).ToString();
                                    list.Add(_aa);
                                }
                            }
                            // Four quarter entries, first to fourth quarter, are appended after
                            // the months; the quarter text is both the Code and the Name.
                            int i = 1;
                            while (i <= 4)
                            {
                                string quarter;
                                switch (i)
                                {
                                    case 1:
                                        quarter = "一季度";
                                        break;
                                    case 2:
                                        quarter = "二季度";
                                        break;
                                    case 3:
                                        quarter = "三季度";
                                        break;
                                    default:
                                        quarter = "四季度";
                                        break;
                                }
                                EnumItem quarterItem = new EnumItem();
                                quarterItem.EnumId = ran.Next(1, 100).ToString();
                                quarterItem.Code = quarter;
                                quarterItem.Name = quarter;
                                quarterItem.Id = ran.Next(1, 100).ToString();
                                list.Add(quarterItem);
                                i++;
                            }
                            objDictYear.EnumItems = list;
                            objDictYear.EnumName = item.KeyName;
                            objDictYear.AutoLoadData = false;
                            // Default month: the template period if the login year is earlier than
                            // the template year; the later of the template period and the login
                            // period if the years match; the login period otherwise. Example: same
                            // year, template period 3 and login period 5 give 5.
                            if (periodService.GetYear(CurrentUser.LoginDate) < _TemplateYear)
                            {

                                objDictYear.Text = _TemplatePeriod.ToString();
                            }
                            else if (periodService.GetYear(CurrentUser.LoginDate) == _TemplateYear)
                            {
                                if (_TemplatePeriod < periodService.GetPeriod(CurrentUser.LoginDate))
                                {
                                    objDictYear.Text = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                                }
                                else
                                {
                                    objDictYear.Text = _TemplatePeriod.ToString();
                                }
                            }
                            else
                            {
                                objDictYear.Text = periodService.GetPeriod(CurrentUser.LoginDate).ToString();
                            }
                            //会计月赋初值为当前会计月
                        }
                        continue;
                    case "keydeptname":
                        string CompanyName = string.Empty;
                        // The company name comes from the first row of this table. A null or empty
                        // DataTable leaves the name empty, and the text box is then cleared.
                        UFTable myTable = _IAccount.GetModifyAccount();

                        if (myTable.DataTable != null && myTable.DataTable.Rows.Count > 0)
                        {
                            CompanyName = myTable.DataTable.Rows[0]["CompanyName"].ToString();
                            // The table is cleared after its one value has been read.
                            myTable.Clear();
                        }
                        Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox box = searchControl.FilterControls[item.KeyName].
                            SearcherControl1 as Lanmeria.EAP.TSystem.Web.UI.WebControls.TextBox;
                        if (box != null)
                        {
                            box.Text = CompanyName;
                        }
                        // Both break and continue move on to the next keyword here, because
                        // nothing follows the switch inside the loop.
                        break;
                    case "keyaccount":
                        {
                            objDictYear = (RefComboBox)searchControl.FilterControls[item.KeyName].
                            SearcherControl1;
                            if ((objDictYear != null))
                            {
                                IAccount _service = ServiceFactory.getService() as IAccount;
                                IList<EnumItem> accountlist = new List<EnumItem>();
                                foreach (DataRow row in _service.GetExistAccount().DataTable.Rows)
                                {
                                    EnumItem accountItem = new EnumItem();
                                    accountItem.Id = row["ID"].ToString();
                                    accountItem.Code = row["cAcc_Num"].ToString();
                                    // The display name joins the account number, left-padded with
                                    // zeros to six characters, and the account name. Example:
                                    // number 12 and name Main give [000012]Main.
                                    accountItem.Name = "[" + row["cAcc_Num"].ToString().PadLeft(6, '0') + "]" + row["cAcc_Name"].ToString();
                                    accountlist.Add(accountItem);
                                }
                                objDictYear.EnumItems = accountlist;
                                objDictYear.EnumName = item.KeyName;
                                objDictYear.AutoLoadData = false;
                            }
                        }
                        continue;
                    case "keyaccounttype":
                        objDictYear = (RefComboBox)searchControl.FilterControls[item.KeyName].
                            SearcherControl1;
                        if (objDictYear != null)
                        {
                            IMultiCompanyClass _iMultiCompany = ServiceFactory.getService() as IMultiCompanyClass;
                            string userCardNumber = string.Empty;
                            // A card number is sent only in the online deployment; otherwise
                            // GetAll receives an empty string.
                            if (ServerConstants.GetDeploymentType() == TPDeployment.DeploymentType.OnLine)
                            {
                                userCardNumber = (TPContext.Current.User as UserInfo).CardNo;
                            }
                            IList<EnumItem> classList = new List<EnumItem>();
                            
                            // Each multi-company class becomes one item keyed by its ID, with its
                            // code and name.
                            foreach (MultiCompanyClassDTO _multiclassDTO in _iMultiCompany.GetAll(userCardNumber))
                            {
                                EnumItem classItem = new EnumItem();
                                classItem.Id = _multiclassDTO.ID.ToString();
                                classItem.Code = _multiclassDTO.Code;
                                classItem.Name = _multiclassDTO.Name;
                                classList.Add(classItem);
                            }
                            objDictYear.EnumItems = classList;
                            objDictYear.EnumName = item.KeyName;
                            objDictYear.AutoLoadData = false;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 初始化报表查询界面的查询控件
        /// </summary>
        private void InitSearchControl1()
        {
            // Builds one plan item per keyword in Datalist order, under a plan and search info
            // whose IDs are random numbers from 1 to 99.
            Random ran = new Random();
            SearchPlanInfo searchPlan = new SearchPlanInfo();
            searchPlan.ID = ran.Next(1, 100).ToString();
            searchPlan.PlanName = "FormReportPlan";
            SearchInfo searchInfo = new SearchInfo();
            searchInfo.ID = ran.Next(1, 100).ToString();
            searchInfo.Name = "FormReportSI";
            searchPlan.SearchInfo = searchInfo;
            // orderNum starts at 1 and sets both OrderNum and the item ID, which is orderNum plus
            // 100. Example: the third keyword gets OrderNum 3 and ID 103.
            int orderNum = 1;

            foreach (ReportKeyWordsDataDTO data in Datalist)
            {
                SearchPlanItem interItem = new SearchPlanItem();
                // keydeptname gets a free-text control limited to 30 characters, which
                // InitSearchCtrl later fills with the company name.
                if (data.KeyName.ToLower() == "keydeptname")
                {
                    interItem.SearchItem = new SearchItem();
                    interItem.SearchItem.ID = ran.Next(1, 100);
                    interItem.SearchItem.IsSystem = false;
                    interItem.SearchItem.CanFilterSearch = true;
                    interItem.SearchItem.FieldName = data.KeyName;
                    // FieldTitle is the keyword's text from KeyList, or empty when no definition
                    // matches the name.
                    interItem.SearchItem.FieldTitle = GetKeyName(KeyList, data.KeyName);
                    interItem.SearchItem.CtrlInfo = new SearchItemCtrlInfo();
                    interItem.SearchItem.CtrlInfo.ID = ran.Next(1, 100);
                    interItem.SearchItem.CtrlInfo.CanSQL = true;
                    interItem.SearchItem.CtrlInfo.ShowComboButton = true;
                    interItem.SearchItem.CtrlInfo.ShowRefButton = false;
                    interItem.SearchItem.CtrlInfo.RefWhere = string.Empty;
                    interItem.SearchItem.CtrlInfo.DropDownStyle = string.Empty;
                    interItem.SearchItem.CtrlInfo.DropDownPanelID = string.Empty;
                    interItem.SearchItem.CtrlInfo.ValueType = "Name";
                    interItem.SearchItem.CtrlInfo.EnumName = string.Empty;
                    interItem.SearchItem.CtrlInfo.MaxLength = 30;
                    //修改控件，为了显示会计账套名字
                    interItem.SearchItem.CtrlInfo.ControlType = ControlType.FreeText;
                    interItem.OrderNum = orderNum;
                    interItem.ID = (orderNum + 100).ToString();
                }
                else if (data.KeyName.ToLower() == "keyproof")
                {
                    // keyproof uses the same settings but a check control, which InitSearchCtrl
                    // casts to CheckBox.
                    interItem.SearchItem = new SearchItem();
                    interItem.SearchItem.ID = ran.Next(1, 100);
                    interItem.SearchItem.IsSystem = false;
                    interItem.SearchItem.CanFilterSearch = true;
                    interItem.SearchItem.FieldName = data.KeyName;
                    interItem.SearchItem.FieldTitle = GetKeyName(KeyList, data.KeyName);
                    interItem.SearchItem.CtrlInfo = new SearchItemCtrlInfo();
                    interItem.SearchItem.CtrlInfo.ID = ran.Next(1, 100);
                    interItem.SearchItem.CtrlInfo.CanSQL = true;
                    interItem.SearchItem.CtrlInfo.ShowComboButton = true;
                    interItem.SearchItem.CtrlInfo.ShowRefButton = false;
                    interItem.SearchItem.CtrlInfo.RefWhere = string.Empty;
                    interItem.SearchItem.CtrlInfo.DropDownStyle = string.Empty;
                    interItem.SearchItem.CtrlInfo.DropDownPanelID = string.Empty;
                    interItem.SearchItem.CtrlInfo.ValueType = "Name";
                    interItem.SearchItem.CtrlInfo.EnumName = string.Empty;
                    interItem.SearchItem.CtrlInfo.MaxLength = 30;
                    interItem.SearchItem.CtrlInfo.ControlType = ControlType.Check;
                    interItem.OrderNum = orderNum;
                    interItem.ID = (orderNum + 100).ToString();
                }
                else
                {
                    // Every other keyword gets a drop-down list without add or edit.
                    // InitSearchCtrl supplies the items for the year, month, account and
                    // account-type keywords.
                    interItem.SearchItem = new SearchItem();
                    interItem.SearchItem.ID = ran.Next(1, 100);
                    interItem.SearchItem.IsSystem = false;
                    interItem.SearchItem.CanFilterSearch = true;
                    interItem.SearchItem.FieldName = data.KeyName;
                    interItem.SearchItem.FieldTitle = GetKeyName(KeyList, data.KeyName);
                    interItem.SearchItem.CtrlInfo = new SearchItemCtrlInfo();
                    interItem.SearchItem.CtrlInfo.ID = ran.Next(1, 100);
                    interItem.SearchItem.CtrlInfo.ShowRefButton = false;
                    interItem.SearchItem.CtrlInfo.ShowComboButton = true;
                    interItem.SearchItem.CtrlInfo.AllowAdd = false;
                    interItem.SearchItem.CtrlInfo.AllowEdit = false;
                    interItem.SearchItem.CtrlInfo.CanSQL = true;
                    interItem.SearchItem.CtrlInfo.ShowComboButton = true;
                    interItem.SearchItem.CtrlInfo.ShowRefButton = false;
                    interItem.SearchItem.CtrlInfo.RefWhere = string.Empty;
                    interItem.SearchItem.CtrlInfo.DropDownStyle = "dropdownlist";
                    interItem.SearchItem.CtrlInfo.DropDownPanelID = string.Empty;
                    interItem.SearchItem.CtrlInfo.ValueType = "Name";
                    interItem.SearchItem.CtrlInfo.EnumName = string.Empty;
                    interItem.OrderNum = orderNum;
                    interItem.ID = (orderNum + 100).ToString();
                    interItem.SearchItem.CtrlInfo.ControlType = ControlType.DropDown;
                }
                searchPlan.SearchPlanItems.Add(interItem);
                orderNum++;
            }
            // DataBind creates the filter controls from the plan; their values are set later in
            // the pre-render handler.
            searchctrl.SearchPlan = searchPlan;
            searchctrl.DataBind();
        }

        /// <summary>
        /// Reloads startPeriod, the account's current year and period, from PageCommon. Both
        /// InitSearchCtrl and GetPeriodList compare against it.
        /// </summary>
        private void GetAccountYear()
        {
            startPeriod = PageCommon.GetAccountYear();
        }

        /// <summary>
        /// 获取指定会计年可选的会计期间
        /// </summary>
        /// <param name="year">会计年</param>
        /// <returns>会计期间列表</returns>
        [AjaxPro.AjaxMethod]
        public IList<PeriodDTO> GetPeriodList(string year)
        {
            string[] yeararray = periodService.GetEnableYearAndPeriod().Split(new char[] { '.' });
            int enableYear = -1;
            int enablePeriod = -1;
            // startPeriod is reloaded here so this call does not depend on InitForm having run on
            // the same object.
            GetAccountYear();
            if (yeararray.Length != 0)
            {
                enableYear = Convert.ToInt32(yeararray[0]);
                enablePeriod = Convert.ToInt32(yeararray[1]);
            }
            // This is the same adjustment as in InitSearchCtrl, except that a later enable year
            // keeps its own period.
            if (enableYear <= startPeriod.CurrentYear)
            {
                enableYear = startPeriod.CurrentYear;
                enablePeriod = startPeriod.CurrentPeriod;
            }
            List<PeriodDTO> periodList = new List<PeriodDTO>();
            // year must parse as an integer, or Convert.ToInt32 throws.
            IList<PeriodDTO> allPeriods = periodService.GetPeriodOnlyList(Convert.ToInt32(year));
            // For the first usable year, only periods from the enable period onward are returned;
            // other years get every period. Example: enable year 7 with period 3 and year 7
            // returns periods 3 onward, while year 8 returns all periods.
            if (year == enableYear.ToString() || enableYear == -1)
            {
                foreach (PeriodDTO period in allPeriods)
                {
                    if (period.CurrentPeriod >= enablePeriod)
                    {
                        periodList.Add(period);
                    }
                }
                return periodList;
            }
            return allPeriods;
        }

        #region 查询条件控件

        /// <summary>
        /// 关键字表格初始化
        /// </summary>
        private void GetKeyWords()
        {
            // Emits two script arrays. keys holds five fixed report fields at indexes 0 to 4 and
            // then each keyword name from index 5, and keysQuery holds the keyword names alone
            // from index 0. Example: two keywords give keys a length of 7 and keysQuery a length
            // of 2.
            int keyCount = 0;
            int keyIndex = -1;
            StringBuilder builder = new StringBuilder();
            StringBuilder builder2 = new StringBuilder();
            //获取模板ID对应的关键字信息
            keyCount = Datalist.Count + 5;
            keyIndex = 5;
            builder2.Append("var keys = new Array(" + keyCount.ToString() + ");").Append("\r\n");
            builder2.Append("keys[0] = \"reportName\";").Append("\r\n");
            builder2.Append("keys[1] = \"createDate\";").Append("\r\n");
            builder2.Append("keys[2] = \"createToDate\";").Append("\r\n");
            builder2.Append("keys[3] = \"createor\";").Append("\r\n");
            builder2.Append("keys[4] = \"ReportFlag\";").Append("\r\n");
            builder.Append("var keysQuery = new Array(" + Datalist.Count.ToString() + ");").Append("\r\n");
            int queryIndex = 0;
            foreach (ReportKeyWordsDataDTO item in Datalist)
            {
                builder2.Append("keys[" + keyIndex.ToString() + "] = \"" + item.KeyName + "\";").Append("\r\n");
                builder.Append("keysQuery[" + queryIndex.ToString() + "] = \"" + item.KeyName + "\";").Append("\r\n");
                keyIndex++;
                queryIndex++;
            }
            // With no keywords, a hint row fills the table unless KeyWordsTable already holds
            // text, and the search control is hidden.
            if (Datalist.Count < 1)
            {
                if (KeyWordsTable.Length < 1)
                {
                    KeyWordsTable = "<tr><td class=\"alert\" height=\"60\"  style=\"margin-top: 10px; padding-left:20px;font-size:12px;\">" +
                        "  还没设置查询条件<br><br>" +
                        " &nbsp;&nbsp;&nbsp;&nbsp;1.你可以在T-UFO报表中心设置查询条件<br><br>" +
                        " &nbsp;&nbsp;&nbsp;&nbsp;2.可以不设置查询条件，直接进入报表<br><br></td></tr>";
                }
                searchctrl.Visible = false;
            }
            keyStr = builder.ToString();
            findkeyStr = builder2.ToString();
        }

        /// <summary>
        /// 获取关键字的对应名称
        /// </summary>
        /// <param name="list"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        private string GetKeyName(List<ReportKeyWordsDTO> list, string keyName)
        {
            // Matching ignores case and surrounding spaces. The first match wins, and no match
            // returns an empty string.
            foreach (ReportKeyWordsDTO item in list)
            {
                if (item.KeyName.ToLower().Trim() == keyName.ToLower().Trim())
                {
                    return item.KeyText;
                }
            }
            return string.Empty;
        }
        #endregion
        #region 按钮单击事件
        /// <summary>
        /// 返回按钮单击事件（返回打开报表查询）
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext btnBack_Click()
        {
            // The public Ajax entry wraps the private overload in ProcessPostData, which supplies
            // the PageLoadContext.
            return base.ProcessPostData(context => {
                btnBack_Click(context);
            });
        }

        private void btnBack_Click(PageLoadContext context)
        {
            // returnUrl arrives URL-encoded in the query and is decoded once before the check.
            string returnUrl = Server.UrlDecode(HttpGetter.GetString("returnUrl"));
            // The redirect happens only for URLs that IsLocalUrl accepts; otherwise the call
            // returns without navigating.
            if (IsLocalUrl(returnUrl))
            {
                Response.Redirect(returnUrl);
            }
        }

        /// <summary>
        /// Accepts a return URL only when it stays on the current host: it checks prefixes, then
        /// absolute URLs, then relative forms.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return false;
            }
            string trimmed = url.Trim();
            // These prefixes are refused because browsers can read them as a reference to another
            // host.
            if (trimmed.StartsWith("//") || trimmed.StartsWith("/\\") || trimmed.StartsWith("\\"))
            {
                return false;
            }
            Uri absolute;
            // Absolute URLs pass only with the http or https scheme and the same host as the
            // current request, compared case-insensitively.
            if (Uri.TryCreate(trimmed, UriKind.Absolute, out absolute))
            {
                return (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
                    && string.Equals(absolute.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            }
            // A relative URL passes when it has no colon, or when a slash, question mark or hash
            // comes before the first colon. Example: /FormReport/list.aspx passes with no colon,
            // and list.aspx?t=a:b passes because the question mark comes before the colon.
            return trimmed.IndexOf(':') == -1 || trimmed.IndexOfAny(new char[] { '/', '?', '#' }) < trimmed.IndexOf(':');
        }
        #endregion

        #region 检查是否存在同名的查询方案
        /// <summary>
        /// 检查是否存在相同的查询方案名
        /// </summary>
        /// <param name="idstring">模板ID</param>
        /// <param name="paras">查询条件</param>
        /// <returns>返回是否存在相同的报表名称，和相同的报表名称</returns>
        [AjaxPro.AjaxMethod]
        public string CheckExists(string idstring, string paras)
        {
            // Splits the IDs, decodes paras once, and then sorts each ID into either the names of
            // templates with a same-named report or the IDs without one.
            string[] strArr = idstring.Split(','); paras = Server.UrlDecode(paras);
            string tempArr = string.Empty; string nomalArr = string.Empty;
            foreach (string temp in strArr)
            {
                string reportName = HasSameReport(temp, paras);
                if (reportName != string.Empty)
                {
                    if (tempArr != string.Empty)
                        tempArr += ",";
                    tempArr += reportName;
                }
                else
                {
                    if (nomalArr != string.Empty)
                        nomalArr += ",";
                    nomalArr += temp.ToString();
                }
            }
            // Returns a script object literal with unquoted keys. Example: for IDs 3 and 4, where
            // only 3 clashes and its template is named Sales, the result is
            // {result:true,names:"Sales",idsNew:"4"}.
            return ("{result:" + (tempArr != string.Empty ? "true" : "false") + "," + "names:\"" + tempArr + "\"," + "idsNew:\"" + nomalArr + "\"" + "}");
        }

        /// <summary>
        /// 判断模板在指定查询条件下是否已存在同名报表
        /// </summary>
        /// <param name="templateId">模板ID</param>
        /// <param name="paras">查询条件</param>
        /// <returns>存在时返回模板名称，否则为空</returns>
        public string HasSameReport(string templateId, string paras)
        {
            // templateKeys is used only to decide whether the template has keywords of its own.
            List<ReportKeyWordsDataDTO> templateKeys = keyWordsService.GetTemplateKeyWords(templateId);
            string reportName = string.Empty;
            List<ReportKeyWordsDataDTO> allKeys = new List<ReportKeyWordsDataDTO>();
            SetKeyList(allKeys, templateId);
            List<ReportKeyWordsDataDTO> queryKeys = new List<ReportKeyWordsDataDTO>();
            // When query text is present, each keyword except KeyProof is kept only if some
            // name=value pair starts with its exact name and an equals sign; the last matching
            // pair sets KeyValue. Example: KeyYear=7&KeyMonth=3 keeps KeyYear with 7 and KeyMonth
            // with 3.
            if (paras != string.Empty)
            {
                string[] paraArr = paras.Split('&');
                foreach (ReportKeyWordsDataDTO key in allKeys)
                {
                    // KeyProof is compared ignoring case and is never added to the query keys.
                    if (string.Compare(key.KeyName, "KeyProof", StringComparison.OrdinalIgnoreCase) != 0)
                    {
                        bool found = false;
                        foreach (string para in paraArr)
                        {
                            if (para.IndexOf(key.KeyName + "=") == 0)
                            {
                                found = true;
                                key.KeyValue = para.Substring((key.KeyName + "=").Length);
                            }
                        }
                        if (found)
                            queryKeys.Add(key);
                    }
                }
            }
            else
            {
                SetKeyList(queryKeys, templateId);
            }
            // A template with no keywords of its own is checked with a freshly built list instead
            // of the parsed values.
            if (templateKeys.Count == 0)
            {
                queryKeys = new List<ReportKeyWordsDataDTO>();
                SetKeyList(queryKeys, templateId);
            }
            // Only a positive answer triggers the name lookup, which returns the template's name
            // rather than the existing report's.
            if (_IReportInterface.HasSameReport(templateId, queryKeys))
            {
                reportName = _ITemplateInterface.GetTemplateBasicByID(templateId).Name;
            }
            return reportName;
        }

        #endregion

        #region 任务注册和解除注册

        /// <summary>
        /// 任务注册
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void RegisterTask()
        {
            (ServiceFactory.getService() as IMutex).RegisterFunction("TUFO/FormReport/Default.aspx?OperatorType=ReportData&SubSysId=FIR", "FIR20");
        }

        /// <summary>
        /// 任务注册解除
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void UnRegisterTask()
        {
            (ServiceFactory.getService() as IMutex).LogoutFunction("TUFO/FormReport/Default.aspx?OperatorType=ReportData&SubSysId=FIR", "FIR20");
        }

        #endregion

    }
}
