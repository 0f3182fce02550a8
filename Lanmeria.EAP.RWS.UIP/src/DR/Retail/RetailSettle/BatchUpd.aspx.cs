/*
 * Shows a dialog that gathers criteria for a batch percentage adjustment and hands them back to
 * the opening window instead of saving anything. Two radio buttons in one group choose between
 * rows that match the filter and all rows, with all rows checked by default. The search control
 * under RE_RetailSettle_BatchUpd supplies the inventory code range, product info, inventory class
 * and promotion type, and txtChange holds the percentage. On the first request the title and label
 * are set and the inventory code range is cleared. The Ajax btn_Clear_Click wraps its overload in
 * ProcessPostData; the overload reads the filters, trims quoted ID lists with Del and registers a
 * script that sets window.returnValue.
 */
using System;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using AjaxPro;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;
using Lanmeria.EAP.RWS.Base.Common;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.BAP.Web.ExceptionHandler;
using Ufida.T.UIP.Base;
using Ufida.T.BAP.Web.Base;
using System.Collections.Generic;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.SearchControl;
using Utility = Ufida.T.BAP.Web.ExceptionHandler.Utility;


namespace Lanmeria.EAP.RWS.UIP.DR.Retail.RetailSettle
{
    public class BatchUpd : PageAspx
    {
        /// <summary>
        /// This option reads "modify the inventory rows that meet the conditions". RadioButton2
        /// reads "modify all inventory rows" and is the default.
        /// </summary>
        private readonly RadioButton RadioButton1 = new RadioButton()
        {
            ID = "RadioButton1",
            GroupName = "BatchUpd",
            Text = "修改符合条件的存货行",
            Checked = false
        };

        private readonly RadioButton RadioButton2 = new RadioButton()
        {
            ID = "RadioButton2",
            GroupName = "BatchUpd",
            Text = "修改所有存货行",
            Checked = true
        };

        private readonly Label Label1 = new Label()
        {
            ID = "Label1"
        };

        /// <summary>
        /// This control uses the RE_RetailSettle_BatchUpd search name, as do
        /// CurrentSearchPlanInfo and SearchManager.
        /// </summary>
        private readonly SimpleSearchControl s = new SimpleSearchControl()
        {
            ID = "s",
            Align = HorizontalAlign.Center,
            IsAutoValidation = true,
            SearchName = "RE_RetailSettle_BatchUpd",
            SearchStyle = SearchStyle.Normal,
            Visible = true,
            Height = new Unit("130px")
        };

        private readonly Ufida.T.EAP.WebControls.NumTextBox txtChange = new Ufida.T.EAP.WebControls.NumTextBox()
        {
            ID = "txtChange",
            Width = new Unit("196px"),
            Height = new Unit("20px")
        };

        private readonly Button btn_Clear = new Button()
        {
            ID = "btn_Clear"
        };

        public ISearchService searchService = Ufida.T.EAP.Aop.ServiceFactory.getService() as ISearchService;
        private SearchPlanInfo currentSearchPlanInfo;
        private SearchControlManager searchManager;

        #region 页面生命周期
        protected override void Page_PreLoad()
        {
            AddControls(RadioButton1);
            AddControls(RadioButton2);
            AddControls(btn_Clear);
            AddControls(Label1);
            this.AddControls(s);
            // The change box takes a decimal shown as a percent, with 4 decimal places, at most 6
            // characters and no empty value allowed.
            txtChange.Attributes["maxlength"] = "6";
            txtChange.Attributes["format"] = "Percent";
            txtChange.Attributes["fieldtype"] = "Decimal";
            txtChange.Attributes["precision"] = "4";
            txtChange.Attributes["allownone"] = "false";
            this.AddControls(txtChange);
        }
        protected override void Page_LoadComplete(Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        public SearchPlanInfo CurrentSearchPlanInfo
        {
            get
            {
                if (this.currentSearchPlanInfo == null)
                {
                    this.currentSearchPlanInfo = searchService.GetCurrentSearchPlan("RE_RetailSettle_BatchUpd", SearchStyle.Normal);
                }
                return this.currentSearchPlanInfo;
            }
            set
            {
                this.currentSearchPlanInfo = value;
            }
        }
        protected SearchControlManager SearchManager
        {
            get
            {
                if (searchManager == null)
                {
                    searchManager = new SearchControlManager(s, "RE_RetailSettle_BatchUpd", SearchStyle.Normal);
                }
                return searchManager;
            }
        }
        #endregion
        protected void Page_Load(object sender, EventArgs e)
        {
            Utility.RegisterTypeForAjax(typeof(BatchUpd));
            if (!this.IsPostBack)
            {
                this.InitOtherControlsData();
            }
        }
        private void InitOtherControlsData()
        {
            object title = this.GetGlobalResourceObject("RE", "RE_RetailSettle_00015");
            if (title != null)
            {
                this.Title = title.ToString();
            }
            PlanItemInfo pl = CurrentSearchPlanInfo.SearchPlanItems["Inventory.Code"];
            // Both ends of the inventory code range are reset to empty on the first request.
            this.SearchManager.SetItemValue("Inventory.Code", string.Empty, string.Empty);

            this.Label1.Text = "调整值 %：";
        }
        [AjaxMethod()]
        public PageLoadContext btn_Clear_Click()
        {
            this.IsPostBack = true;
            return this.ProcessPostData(ctx =>
            {
                this.btn_Clear_Click(ctx);
            });
        }
        [AjaxMethod()]
        public PageLoadContext btn_Clear_Click(PageLoadContext context)
        {
            // Code stays 0 on success and becomes 999 only in the catch block.
            context.Code = "0";
            try
            {
                // The result is discarded, but reading through the SearchManager property creates
                // searchManager, which the following lines use directly through the field.
                this.SearchManager.GetFilterItemValue<IList<System.DateTime>>("ClosingDate");
                string inventoryBeginValue = this.searchManager.SearchControl.FilterControls["Inventory.Code"].PlanItem.BeginValue;
                string inventoryEndValue = this.searchManager.SearchControl.FilterControls["Inventory.Code"].PlanItem.EndValue;

                // Product info arrives as a comma-separated list of quoted IDs, and Del strips the
                // quotes; for example "12","34" becomes 12,34.
                string prode = this.searchManager.SearchControl.FilterControls["Inventory.ProductInfo"].PlanItem.BeginValue;
                prode = this.Del(prode.Split(','));

                string inventoryClass = string.Empty;
                // When the class filter is absent, the empty string splits into a single empty
                // element and Del returns an empty string.
                if (this.searchManager.SearchControl.FilterControls["Inventory.InventoryClass.ID"] != null)
                {
                    inventoryClass = this.searchManager.SearchControl.FilterControls["Inventory.InventoryClass.ID"].PlanItem.BeginValue;
                }
                inventoryClass = this.Del(inventoryClass.Split(','));


                // Unlike the two lists above, the promotion value is passed on unchanged.
                string promotion = string.Empty;
                if (this.searchManager.SearchControl.FilterControls["RetailSettleDetailDTO.PromotionType.Code"] != null)
                {
                    promotion = this.searchManager.SearchControl.FilterControls["RetailSettleDetailDTO.PromotionType.Code"].PlanItem.BeginValue;
                }

                string changeValue = this.txtChange.Value.ToString();
                // isAll is true when the all-rows option is checked, and it reaches the client as
                // the text True or False.
                bool isAll = RadioButton2.Checked;

                // Every string value is escaped for a JavaScript string literal before it is
                // placed in the object given to window.returnValue.
                this.ClientScript.RegisterStartupScript(this.GetType(), "__CloseWindow", "window.returnValue = eval({inventoryBeginValue:'" + System.Web.HttpUtility.JavaScriptStringEncode(inventoryBeginValue) + "',inventoryEndValue:'" + System.Web.HttpUtility.JavaScriptStringEncode(inventoryEndValue) + "',prode:'" + System.Web.HttpUtility.JavaScriptStringEncode(prode) + "',inventoryClass:'" + System.Web.HttpUtility.JavaScriptStringEncode(inventoryClass) + "',promotion:'" + System.Web.HttpUtility.JavaScriptStringEncode(promotion) + "',changeValue:'" + System.Web.HttpUtility.JavaScriptStringEncode(changeValue) + "',isAll:'" + isAll.ToString() + "'}); ");
                context.Data = this.Page.ClientScript.Scripts;
            }
            catch (Exception innerError)
            {
                // The message from the exception engine is alerted first. The exception handler
                // then processes the exception against this page, and the context carries code 999
                // with the raw exception message.
                string value = ExceptionHandlerEngine.GetMessage(innerError);
                this.ClientScript.RegisterStartupScript(this.GetType(), "eee", "MessageBox.Alert('d','" + System.Web.HttpUtility.JavaScriptStringEncode(value) + "');", true);

                ExceptionHandlerFactory.GetExceptionHandler(innerError).Handle(this);
                context.Code = "999";
                context.Message = innerError.Message;
                return context;
            }
            return context;
        }


        /// <summary>
        /// 去掉ID两边的"
        /// </summary>
        private string Del(string[] Ids)
        {
            // A list whose first element is empty counts as no selection and yields an empty
            // string.
            if (Ids.Equals(null) || Ids[0] == string.Empty)
            {
                return string.Empty;
            }

            string resultStr = string.Empty;
            foreach (string Id in Ids)
            {
                // Each ID loses its first and last character, so every element must be at least
                // two characters long. For the quoted elements "5" and "7", the loop builds 5,7,
                // and the final Substring removes the trailing comma.
                resultStr = resultStr + Id.Substring(1, Id.Length - 2) + ",";
            }
            return resultStr.Substring(0, resultStr.Length - 1);
        }
    }
}
