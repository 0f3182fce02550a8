/*
 * Shows a search dialog for picking history data to reference, and hands the chosen filter values
 * back to the window that opened it. Page_Load sets the localized texts, fills defaults only on
 * the first request (measure range, reference types, period range) and then, on every request,
 * sets up the period and inventory controls and registers AjaxPro. The period defaults are based
 * on two periods from the period service: the enabled period and the period that contains the
 * VoucherDate query value. On OK, the filter values are collected into a dictionary and serialized
 * to JSON, and a script sets window.returnValue and closes the window. The other Ajax methods let
 * client script look up periods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.SearchControl;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.MP.UIP;
using Ufida.T.SM.UIP.SettleMgr.CalManager;
using Ufida.T.SM.PeriodSetting.Interface;
using Ufida.T.SM.PeriodSetting.DTO;
using Ufida.T.UIP.Base.ExceptionHandler;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.MP.Interface;
using Ufida.T.MP.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.Core;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.OQL.Parsing.AST;
using Ufida.T.EAP.OQL.Parsing;
using Ufida.T.Common.Context;
using Ufida.T.BAP.Web.Base;
using AjaxPro;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.DataStruct;

namespace Lanmeria.EAP.RWS.UIP.MP.IntendSaleOrder
{   
    [AjaxNamespace("MP_ReferenceHistoryData")]
    public partial class ReferenceHistoryData : PageAspx
    {
        #region 控件


        /// <summary>
        /// SearchName and SearchStyle here must match the ones used by CurrentSearchPlanInfo and
        /// SearchManager, so that all three refer to the same search plan.
        /// </summary>
        private readonly SimpleSearchControl s = new SimpleSearchControl() { ID = "s", Align = Lanmeria.EAP.TSystem.Web.UI.WebControls.HorizontalAlign.Center, IsAutoValidation = true, SearchName = "MP_IntendSaleOrder_ReferenceHistoryData", SearchStyle = SearchStyle.NormalSearch, Visible = true, Height = new Unit("400px") };
        private readonly Button btnOK = new Button() { ID = "btnOK", AccessKey = "o" };
        private readonly Button btnCancle = new Button() { ID = "btnCancle", AccessKey = "c" };
        /// <summary>
        /// Keeps the VoucherDate query value on the page so that client script can read it after
        /// load.
        /// </summary>
        private readonly HtmlInputHidden hiddenVoucherDate = new HtmlInputHidden() { ID = "hiddenVoucherDate" };        
        #endregion
        #region 变量定义
        /// <summary>
        /// 枚举
        /// </summary>
        public Ufida.T.EAP.Interface.IEnumService enumService = ServiceFactory.getService() as Ufida.T.EAP.Interface.IEnumService;
        /// <summary>
        /// 期区间
        /// </summary>
        public IPeriodService periodService = ServiceFactory.getService() as IPeriodService;
        /// <summary>
        /// 查询方案
        /// </summary>
        public ISearchService searchService = ServiceFactory.getService() as ISearchService;

        /// <summary>
        /// 当前方案
        /// </summary>
        private SearchPlanInfo currentSearchPlanInfo;

        /// <summary>
        /// 查询方案
        /// </summary>
        public SearchPlanInfo CurrentSearchPlanInfo
        {
            get
            {
                if (currentSearchPlanInfo == null)
                {
                    // Loaded on first access and then cached in the field; assigning through the
                    // setter replaces the cached plan.
                    currentSearchPlanInfo = searchService.GetCurrentSearchPlan("MP_IntendSaleOrder_ReferenceHistoryData", SearchStyle.NormalSearch);
                }
                return currentSearchPlanInfo;
            }
            set
            {
                currentSearchPlanInfo = value;
            }
        }
        /// <summary>
        /// 动态生成的客户端脚本构造器
        /// </summary>
        private StringBuilder defineClientObject;


        /// <summary>
        /// 动态生成的客户端脚本构造器
        /// </summary>
        public StringBuilder DefineClientObject
        {
            get
            {
                if (defineClientObject == null)
                {
                    // Created on first access, so scripts appended in Init all land in one builder
                    // before it is registered.
                    defineClientObject = new StringBuilder();
                }
                return defineClientObject;
            }
            set { defineClientObject = value; }
        }
        /// <summary>
        /// 查询控件窗口管理
        /// </summary>
        private SearchControlManager searchManager;
        /// <summary>
        /// 查询控件窗口管理
        /// 通过这个属性获取到查询控件页后，即可以对查询模板页面的控件进行管理，包括界面参照是否允许编辑，是否
        /// 必填等处理。同时也可以用于获取查询控件的值，如下所示
        /// SearchManager.FindFilterControlByName<RefComboBox>("控件名称").ItemValue
        /// </summary>
        protected SearchControlManager SearchManager
        {
            get
            {
                if (searchManager == null)
                {
                    // Created once per page instance and bound to control s, so every filter
                    // lookup in this page goes through the same manager.
                    searchManager = new SearchControlManager(s, "MP_IntendSaleOrder_ReferenceHistoryData", SearchStyle.NormalSearch);
                }
                return searchManager;
            }
        }
        #endregion
        /// <summary>
        /// 添加控件
        /// </summary>
        protected override void Page_PreLoad()
        {
            ////添加子控件至Page                                                       
            AddControls(s);
            AddControls(btnOK);
            AddControls(btnCancle);
            AddControls(hiddenVoucherDate);            
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {                
                // Texts are set on every request, postbacks included, because the controls are
                // rebuilt each time.
                InitCulture();


                if (!this.IsPostBack)
                {
                    // Defaults are written only on the first request, so that values the user
                    // changes survive postbacks.
                    SetDefaultValue();
                }

                #region for ajaxpro
                // Init runs on every request, because the dropdown filters and client events it
                // sets are not kept between requests.
                Init();
                    RegisterAjaxPro();
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception from the steps above is passed to the shared handler instead of
                // escaping the page.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// ajaxpro
        /// </summary>
        private void RegisterAjaxPro()
        {
            AjaxHelper.Register();
            if (!this.Page.IsPostBack)
            {
                // The page type is registered for AjaxPro only on the first request;
                // AjaxHelper.Register runs every time.
                Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(ReferenceHistoryData));
            }
        }

        protected void InitCulture()
        {
            ////设置按钮 
            object gb = this.GetGlobalResourceObject("UA", "btnOK");
            // Each text is set only when its resource exists, so a missing key leaves the
            // control's default text in place.
            if (gb != null)
            {
                btnOK.Text = gb.ToString();
                btnOK.ToolTip = gb.ToString() + "(Alt+O)";
            }

            ////设置按钮 
            object gb1 = this.GetGlobalResourceObject("UA", "btnCancel");
            if (gb1 != null)
            {
                btnCancle.Text = gb1.ToString();
                btnCancle.ToolTip = gb1.ToString() + "(Alt+C)";
            }

            ////标题
            object gb3 = this.GetGlobalResourceObject("MP", "MP_IntendSaleOrder_ReferenceHistoryData");
            if (gb3 != null)
            {
                this.Title = gb3.ToString();
            }
        }

        protected void Init()
        {
            SearchManager.FindFilterControlByName<RefComboBox>("ReferenceType");   
            // Exposes the search control's client ID to client script through a global variable;
            // it is appended before the builder is registered below.
            DefineClientObject.AppendFormat(" var searchControlID = '{0}'; ", s.ClientID);

            // Index 0 is the start and index 1 the end of the Period between-control; the same
            // order is used everywhere in this page.
            RefComboBox[] beginPeriod = SearchManager.FindBetweenControl<RefComboBox>("Period");
            beginPeriod[0].EnumName = "a";
            beginPeriod[0].AutoLoadData = false;

            beginPeriod[1].EnumName = "a";
            beginPeriod[1].AutoLoadData = false;

            // Registers everything appended to DefineClientObject so far; anything appended after
            // this call is not emitted.
            this.ClientScript.RegisterStartupScript(this.GetType(), "_clientScript", DefineClientObject.ToString(), true);

            RegisterEvent();

            //设置物料类别查询与物料编码查询
            SetInventoryRefAndDropWhere();            
        }

        protected void RegisterEvent()
        {            
            // The names are client-side functions that run when the user changes the reference
            // type or the measure range.
            SearchManager.FindFilterControlByName<RefComboBox>("ReferenceType").OnRefChanged = "OnReferenceTypeChanged";
            SearchManager.FindFilterControlByName<RefComboBox>("MeasureRange").OnRefChanged = "OnMeasureRangeRefChanged";
        }

        protected void SetDefaultValue()
        {
            //查看范围默认优先级：1、计划模式：全部数据；2、非表身参照：全部数据；（不带表身）3、带表身参照：本单数据。
            // 不带表身
            if (Request.QueryString["IsHaveDetail"] == "false")
            {
                EnumItem enumItem = enumService.getEnumValue("MPMeasureRangeEnumType", "01");
                // Enum code "01" is selected and the control is hidden, so the user cannot change
                // the scope.
                SearchManager.SetItemValue("MeasureRange", enumItem.Name, enumItem.Id.ToString());
                //查看范围为全部数据时，隐藏状态
                SearchManager.SetControlState("MeasureRange", ControlState.Hide);
            }
            else
            {
                EnumItem enumItem = enumService.getEnumValue("MPMeasureRangeEnumType", "00");
                // Enum code "00" is selected and shown read-only; the inventory class and code
                // filters are then hidden.
                SearchManager.SetItemValue("MeasureRange", enumItem.Name, enumItem.Id.ToString());

                SearchManager.SetControlState("MeasureRange", ControlState.ReadOnly);
                //计划模式：物料类别和物料编码不可选
                SearchManager.SetControlState("Inventory.idinventoryclass", ControlState.Hide);
                SearchManager.SetControlState("Inventory.Code", ControlState.Hide);
            }
            //加载构成类型
            RefComboBox refCompont = SearchManager.FindFilterControlByName<RefComboBox>("Reference");
            // Limits the Reference dropdown to enum codes '00' and '02'.
            refCompont.DropDownWhere = "MPReferenceEnumType.Code in ('00','02')";                             
            
            //加载期间
            SetPeriodDefaultValue();
        }        

        protected void SetInventoryRefAndDropWhere()
        {
            string whereOQLInventory = string.Empty;            
            // Built step by step. For example, with a manufacturing feature on and a BusiType
            // other than "61", the result is "InventoryDTO.Disabled=0 AND <auth string> AND
            // (InventoryDTO.IsMadeSelf=1 OR InventoryDTO.IsMadeRequest=1)".
            whereOQLInventory = "InventoryDTO.Disabled=0";            

            //权限过滤：物料档案-物料授权查看
            whereOQLInventory = whereOQLInventory + " AND " + new PrivilegeManager().GetAuthString("241");
            // The IsSale or made-self filters are added only when either manufacturing feature is
            // enabled; otherwise only the disabled and privilege conditions apply.
            if (BusinessContext.Current.AccountInfo.IsFunctionEnable("Manufacture") || BusinessContext.Current.AccountInfo.IsFunctionEnable("ConsignManufacture"))
            {
                if (Request.QueryString["BusiType"] == "61")
                {
                    whereOQLInventory += " AND InventoryDTO.IsSale=1";
                }
                else
                {
                    whereOQLInventory += " AND (InventoryDTO.IsMadeSelf=1 OR InventoryDTO.IsMadeRequest=1)";
                }
            }

            RefComboBox[] inventoryRefCompontBegin = SearchManager.FindBetweenControl<RefComboBox>("Inventory.Code");
            // The same filter goes on both ends of the Inventory.Code range, for the dropdown and
            // for the reference window; RefWhere carries it with a leading colon.
            inventoryRefCompontBegin[0].DropDownWhere = whereOQLInventory;
            inventoryRefCompontBegin[1].DropDownWhere = whereOQLInventory;
            inventoryRefCompontBegin[0].RefWhere = ":" + whereOQLInventory;
            inventoryRefCompontBegin[1].RefWhere = ":" + whereOQLInventory;
        }
        protected void SetPeriodDefaultValue()
        {
            PeriodDTO firstPeriodDTO = periodService.GetEnablePeriodInfo();
            // VoucherDate must parse as a date; the period that contains it anchors every default
            // below.
            PeriodDTO lastPeriodDTO = periodService.GetPeriodInfo(TPDateTime.ToDateTime(Request.QueryString["VoucherDate"]));
            hiddenVoucherDate.Value = Request.QueryString["VoucherDate"];
            //单据日期期是当前期或期初建账期前一个会计期间内，不能有会计期间缺口
            if (firstPeriodDTO.ICurrentYear >= lastPeriodDTO.ICurrentYear || (firstPeriodDTO.ICurrentYear + 1 == lastPeriodDTO.ICurrentYear && firstPeriodDTO.IID > lastPeriodDTO.IID))
            {
                SearchManager.SetControlState("ReferenceType", ControlState.Hide);
            }

            SetPeriodControllerDefaultValue(firstPeriodDTO, lastPeriodDTO);
        }

        ///<summary>
        ///设置查询控件期区间
        ///</summary>
        ///<param name="firstPeriodDTO">启用会计期</param>
        ///<param name="lastPeriodDTO">单据日期所在会计期</param>

        protected void SetPeriodControllerDefaultValue(Ufida.T.SM.PeriodSetting.DTO.PeriodDTO firstPeriodDTO, Ufida.T.SM.PeriodSetting.DTO.PeriodDTO lastPeriodDTO)
        {
            string periodDateEnd;
            object[] objsResult = new object[2];

            //设置结束期间为上一个会计期
            PeriodDTO periodDateEndDTO = periodService.GetPreNumPeriodInfo(lastPeriodDTO, 1) ?? firstPeriodDTO;
            periodDateEnd = BuildPeriod(periodDateEndDTO);
            objsResult[1] = GetInstance(periodDateEnd);

            /////默认开始期间
            PeriodDTO periodDateBeginDTO = periodService.GetPreNumPeriodInfo(lastPeriodDTO, 3);
            string periodDateBegin;
            //当开始日期期间过早时，优先使用最小会计期间
            if (periodDateBeginDTO == null)
            {
                periodDateBeginDTO = firstPeriodDTO;
            }
            else
            {
                // A start earlier than the enabled period, compared by year and then by period, is
                // clamped to the enabled period. The null case above does the same.
                if (periodDateBeginDTO.CurrentYear < firstPeriodDTO.CurrentYear || (periodDateBeginDTO.CurrentYear == firstPeriodDTO.CurrentYear && periodDateBeginDTO.CurrentPeriod < firstPeriodDTO.CurrentPeriod))
                {
                    periodDateBeginDTO = firstPeriodDTO;
                }
            }
            periodDateBegin = BuildPeriod(periodDateBeginDTO);
            objsResult[0] = GetInstance(periodDateBegin);
            // The selected start and end are set first; the item list for both ends is filled
            // afterwards by SetPeriodDropDownItems.
            SearchManager.SetBetweenControlValue("Period", objsResult);
            RefComboBox[] beginPeriod = SearchManager.FindBetweenControl<RefComboBox>("Period");
            beginPeriod[0].AllowAdd = false;
            beginPeriod[1].AllowAdd = false;
            // The items run from the enabled period to the end period chosen above, not to the
            // voucher period.
            SetPeriodDropDownItems(firstPeriodDTO, periodDateEndDTO, "Period");
        }

        protected EnumItem GetInstance(string str)
        {
            // Id, Name and Code all carry the same period text, so what is shown and what is sent
            // back are the same string.
            return new EnumItem { Id = str, Name = str, Code = str };
        }

        protected void SetPeriodDropDownItems(PeriodDTO firstPeriodDTO, PeriodDTO lastPeriodDTO, string fieldName)
        {
            List<string> periodDtos = new List<string>();
            // The range is given by period IDs, so it depends on the service's order of periods
            // between the two.
            IList<PeriodDTO> periodIList = periodService.GetIntervalPeriod(firstPeriodDTO.ID.ToString(), lastPeriodDTO.ID.ToString());
            foreach (PeriodDTO dto in periodIList)
            {
                string str = BuildPeriod(dto);
                periodDtos.Add(str);
            }

            IList<EnumItem> enumItemList = new List<EnumItem>();

            foreach (string q in periodDtos)
            {
                EnumItem enumItem = new EnumItem();
                enumItem.Code = q;
                enumItem.Name = q;
                enumItem.Id = q;
                enumItemList.Add(enumItem);
            }
            // The same item list is given to both ends, so start and end offer the same choices.
            SearchManager.SetBetweenControlValue(fieldName, new object[] { enumItemList, enumItemList });
        }

        private string BuildPeriod(DateTime firstDateTime)
        {
            string month;
            if (firstDateTime.Month < 10)
            {
                month = "0" + firstDateTime.Month;
            }
            else
            {
                month = firstDateTime.Month + "";
            }

            // Gives year and zero-padded month with no separator; for example, month 3 gives
            // "<year>03".
            return firstDateTime.Year + month;
        }

        protected string BuildPeriod(PeriodDTO periodDTO)
        {
            string month;
            if (periodDTO.CurrentPeriod < 10)
            {
                month = "0" + periodDTO.CurrentPeriod;
            }
            else
            {
                month = periodDTO.CurrentPeriod + "";
            }

            // Gives "<year>-MM". For example, period 7 gives "<year>-07" and period 11 gives
            // "<year>-11". This is the text format used for all period items on this page.
            return periodDTO.CurrentYear + "-" + month;
        }

        /// <summary>
        /// 参照历史数据
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public PageLoadContext btnOK_Click()
        {
            // ProcessPostData runs the inner method with the request context and returns that
            // context to the AjaxPro caller.
            return base.ProcessPostData((ctx) => { btnOK_Click_Inner(ctx); return; });
        }
        [AjaxMethod]
        public PageLoadContext btnOK_Click_Inner(PageLoadContext context)
        {
            try
            {
                Dictionary<string, string> Methodlist = new Dictionary<string, string>();
                string searchPlanSQLWhere = s.SearchPlanSQLWhere;
                // Single quotes are stored as &apos;, so the cached where clause contains no raw
                // quote.
                searchPlanSQLWhere = searchPlanSQLWhere.Replace("'", "&apos;");
                // The escaped where clause is cached under "MP_ReferenceHistoryData", separately
                // from the dictionary returned below.
                MPHelper.SetCacheValue("MP_ReferenceHistoryData", searchPlanSQLWhere);
                
                // whereOQL is always "1=1" here; the real plan filter travels only through the
                // cache entry.
                Methodlist.Add("whereOQL", "1=1");

                ////过滤条件数据
                string itemValue = SearchManager.GetFilterItemValue<string>("MeasureRange");
                Methodlist.Add("MeasureRange", itemValue);
                itemValue = SearchManager.GetFilterItemValue<string>("Reference");
                Methodlist.Add("Reference", itemValue);
                itemValue = SearchManager.GetFilterItemValue<string>("ReferenceType");
                Methodlist.Add("ReferenceType", itemValue);
                RefComboBox[] yearMonthControl = SearchManager.FindBetweenControl<RefComboBox>("Period");
                // Period values come from the two ends of the between-control, in the same
                // "<year>-MM" text as their items.
                Methodlist.Add("PeriodBegin", yearMonthControl[0].Value);
                Methodlist.Add("PeriodEnd", yearMonthControl[1].Value);
                NumTextBox factor = SearchManager.FindFilterControlByName<NumTextBox>("Factor");
                Methodlist.Add("Factor", factor.Value.ToString());
                // DataChanged is passed through from the request unchanged.
                Methodlist.Add("DataChanged", HttpGetter.GetString("DataChanged"));

                // Every key is added once, so the Add calls above cannot collide; the dictionary
                // turns into a flat JSON object of strings.
                var sbResult = JavaScriptSerializer.Serialize(Methodlist);                
                // JavaScriptStringEncode escapes the JSON so that it fits inside the single-quoted
                // literal. The opener then reads window.returnValue as a string and has to parse
                // it.
                this.ClientScript.RegisterStartupScript(this.GetType(), "_clientReferenceHistoryDataScript", "window.returnValue ='" + HttpUtility.JavaScriptStringEncode(sbResult) + "';window.close();"
                    , true);
                ScriptResult result = new ScriptResult();
                // The registered scripts are returned in the context so that the client can run
                // them; on an exception this step is skipped and the context goes back without
                // them.
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            return context;
        }

        [AjaxMethod]
        public PeriodDTO GetFirstPeriod()
        {
            return periodService.GetEnablePeriodInfo();
        }
        [AjaxMethod]
        public PeriodDTO GetCurrentPeriod(object o)
        {
            // The argument is turned into text and parsed as a date; the period that contains that
            // date is returned.
            return periodService.GetPeriodInfo(TPDateTime.ToDateTime(o.ToString()));
        }
        [AjaxMethod]
        public string GetPeriodList(object beginPeriodID, object endPeriodID)
        {
            IList<PeriodDTO> periodDtos = periodService.GetIntervalPeriod(beginPeriodID.ToString(), endPeriodID.ToString());
            // The list starts with "#" and each period adds its text plus "#". For example, three
            // periods ending at endPeriodID give "#<y>-01#<y>-02#". An empty range gives just "#".
            string periodList = "#"; string temp = string.Empty;

            foreach (PeriodDTO dto in periodDtos)
            {
                // A period whose ID equals endPeriodID under object.Equals is left out of the
                // list.
                if (!object.Equals(dto.ID, endPeriodID))
                {
                    temp = BuildPeriod(dto);
                    periodList = periodList + temp + "#";
                }
            }
            return periodList;
        }
        [AjaxMethod]
        public PeriodDTO GetLastPeriod(object o)
        {
            PeriodDTO periodDTO = periodService.GetPeriodInfo(TPDateTime.ToDateTime(o.ToString()));
            // Returns the period one before the date's period, as the service gives it, with no
            // fallback.
            return periodService.GetPreNumPeriodInfo(periodDTO, 1);
        }
        [AjaxMethod]
        public PeriodDTO GetBeginPeriod(object o)
        {
            PeriodDTO periodDTO = periodService.GetPeriodInfo(TPDateTime.ToDateTime(o.ToString()));
            PeriodDTO firstPeriodDTO = periodService.GetPreNumPeriodInfo(periodDTO, 3);
            if (firstPeriodDTO == null)
            {
                // Falls back to the enabled period only when no period exists three back; no year
                // or period comparison is done here.
                firstPeriodDTO = periodService.GetEnablePeriodInfo();
            }
            return firstPeriodDTO;
        }
    }
}
