/*
 * Backs a pop-up page that generates agreement price details in batch for price rows chosen on one
 * of several price list pages. The constructor builds the controls. Page_PreLoad wires client
 * script and adds the grid columns. Page_Load sets resource text and precisions and, on first
 * load, uses the mId query value to choose page text, which Page_LoadComplete then writes into the
 * markup. The AjaxPro methods Execute1 and Execute2 check the date range and price type, build a
 * row condition from session values kept per user, and pass the work to the price strategy
 * service, returning its string to the caller.
 */
using System;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.SM.AccountOption.Interface;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo.PriceStrategy
{
    /// <summary>
    /// GenerateDetailPrice 的摘要说明 。
    /// </summary>
    [AjaxNamespace("BaseInfo_PriceStrategy_GenerateDetailPrice")]
    public class GenerateDetailPrice : PageAspx
    {
        /// <summary>
        /// Page_PreLoad sends this box's key presses through the client function PriceKeyPress, and
        /// a false result cancels the key.
        /// </summary>
        private readonly TextComboBox txtAgreementPrice;    //协议价
        private readonly NumTextBox txtAgreementDiscount;   //协议折扣
        private readonly DateDropDown txtEffectiveStartDate;   //生效开始日期
        private readonly DateDropDown txtEffectiveEndDate;  //生效截至日期
        private readonly CheckBox chkUseQuantity;   //使用阶梯条件
        /// <summary>
        /// This grid holds editable quantity tiers. Page_PreLoad adds its columns, and InitControls
        /// later finds them by column name, so the names in both places must match.
        /// </summary>
        private readonly TongGrid gridQuantity; //数量阶梯
        private readonly Button btnOK;
        private readonly Button btnCancel;

        /// <summary>
        /// Set in the constructor. It supplies the quantity and price decimal settings to
        /// InitControls and to the two AjaxPro getters at the end of the class.
        /// </summary>
        private IAccountOptionService accountOptionService;

        /// <summary>
        /// Set to "none" on first load when mId is aa4002, aa4007 or aa4009, and otherwise left
        /// empty. Page_LoadComplete writes it into the markup element whose ID is mId.
        /// </summary>
        protected string mId;
        /// <summary>
        /// Set to "none" only for aa4002 and aa4007, then written into the markup element mId1.
        /// </summary>
        protected string mId1;
        /// <summary>
        /// Holds the note text that Page_Load picks from resources; it is written into the
        /// getMessageNote element.
        /// </summary>
        protected string getMessageNote;

        public GenerateDetailPrice()
        {
            this.txtAgreementPrice = new TextComboBox { ID = "txtAgreementPrice" };
            // The discount box starts at 1. InitControls later gives it percent format, four
            // decimals and a nine-character limit.
            this.txtAgreementDiscount = new NumTextBox { ID = "txtAgreementDiscount", Value = 1d };
            this.txtEffectiveStartDate = new DateDropDown { ID = "txtEffectiveStartDate" };
            this.txtEffectiveEndDate = new DateDropDown { ID = "txtEffectiveEndDate" };
            this.chkUseQuantity = new CheckBox { ID = "chkUseQuantity" };
            this.gridQuantity = new TongGrid
            {
                AutoKeepDtoState = true,
                ID = "gridQuantity",
                Height = new Unit("100px"),
                SortOption = Smart.Web.UI.WebControls.SortOption.None,
                AllowSorting = false,
                Width = new Unit("365px"),
                ReadOnly = false,
                AllowAdd = true,
                AllowDelete = true,
                RowHeaderVisible = true
            };
            // Because the click handler returns false, the button does not post the form, and the
            // client Execute function does the work instead.
            this.btnOK = new Button
            {
                ID = "btnOK",
                OnClientClick = "Execute();return false;",
                TabIndex = 98,
                CssClass = "btn_normal big"
            };
            // Closes the pop-up window in the browser without posting back.
            this.btnCancel = new Button
            {
                ID = "btnCancel",
                OnClientClick = "javascript:window.close();return false;",
                TabIndex = 99,
                CssClass = "btn_normal big"
            };
            // The factory result is cast with as, so the field holds null if the returned object
            // is not an IAccountOptionService.
            this.accountOptionService = ServiceFactory.getService() as IAccountOptionService;
            // Page_Load sets these fields only when IsPostBack is false, so on postbacks
            // Page_LoadComplete writes these empty defaults.
            this.mId = string.Empty;
            this.mId1 = string.Empty;
            this.getMessageNote = string.Empty;
        }

        protected override void Page_PreLoad()
        {
            this.txtAgreementPrice.Attributes["onkeydown"] = "if(PriceKeyPress()==false) return false;";
            // Clicking the tier checkbox calls the client function CheckBoxOnClick and passes the
            // checkbox element itself.
            this.chkUseQuantity.Attributes["onClick"] = "CheckBoxOnClick(this)";
            this.AddControls(this.chkUseQuantity);
            this.AddControls(this.txtAgreementPrice);
            this.AddControls(this.txtAgreementDiscount);

            this.AddControls(this.txtEffectiveStartDate);
            this.AddControls(this.txtEffectiveEndDate);
            // The floor and ceiling columns bound each tier's quantity range, and neither accepts
            // null. Their precision and maximum length are left unset here and filled in by
            // InitControls from the account's quantity precision.
            NumTextColumn quanFloor = new NumTextColumn()
            {
                ColumnName = "quantityFloor",
                Width = new Unit("80px"),
                Name = "quantityFloor",
                AllowNull = false,
                HeaderText = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_QuantityFloor"),
                Title = this.GetGlobalResourceObject("AA","AA_GeneratePriceDetail_QuantityFloor")
            };
            this.gridQuantity.Columns.Add(quanFloor);

            NumTextColumn quanCeiling = new NumTextColumn()
            {
                ColumnName = "quantityCeiling",
                Width = new Unit("80px"),
                Name = "quantityCeiling",
                AllowNull = false,
                HeaderText = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_QuantityCeiling"),
                Title = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_QuantityCeiling"),
            };
            this.gridQuantity.Columns.Add(quanCeiling);

            // Agreement price and transaction price each get two columns: a hidden value column
            // and a visible formula column with the same header text.
            TextBoxColumn agreementPrice = new TextBoxColumn
            {
                ColumnName = "agreementPrice",
                Width = new Unit("80px"),
                Name = "agreementPrice",
                Visible = false,
                AllowNull = false,
                AllowZero = true,
                MaxLength = 200,
                Precision = 3,
                HeaderText = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementPrice"),
                Title = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementPrice"),
            };
            this.gridQuantity.Columns.Add(agreementPrice);

            TextBoxColumn agreementPriceFormula = new TextBoxColumn
            {
                ColumnName = "agreementPriceFormula",
                Width = new Unit("80px"),
                Name = "agreementPriceFormula",
                AllowNull = false,
                AllowZero = true,
                MaxLength = 200,
                Precision = 3,
                HeaderText = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementPrice"),
                Title = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementPrice"),
            };
            this.gridQuantity.Columns.Add(agreementPriceFormula);

            // The tier discount accepts zero but not null. InitControls gives it percent format
            // and six decimals.
            NumTextColumn agreementDiscount = new NumTextColumn()
            {
                ColumnName = "agreementDiscount",
                Width = new Unit("80px"),
                Name = "agreementDiscount",
                AllowNull = false,
                AllowZero = true,
                HeaderText = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementDiscount"),
                Title = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementDiscount"),
            };
            this.gridQuantity.Columns.Add(agreementDiscount);

            TextBoxColumn transactionPrice = new TextBoxColumn
            {
                ColumnName = "transactionPrice",
                Width = new Unit("80px"),
                Name = "transactionPrice",
                Visible = false,
                AllowNull = false,
                AllowZero = true,
                MaxLength = 200,
                Precision = 3,
                HeaderText = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_TransactionPrice"),
                Title = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_TransactionPrice"),
            };
            this.gridQuantity.Columns.Add(transactionPrice);

            TextBoxColumn transactionPriceFormula = new TextBoxColumn
            {
                ColumnName = "transactionPriceFormula",
                Width = new Unit("80px"),
                Name = "transactionPriceFormula",
                AllowNull = false,
                AllowZero = true,
                MaxLength = 200,
                Precision = 3,
                HeaderText = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_TransactionPrice"),
                Title = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_TransactionPrice"),
            };
            this.gridQuantity.Columns.Add(transactionPriceFormula);

            // The grid is added only after all six columns are in place, followed by the two
            // buttons.
            this.AddControls(this.gridQuantity);
            this.AddControls(this.btnOK);
            this.AddControls(this.btnCancel);
        }

        /// <summary>
        /// Each ReplaceTextResult pairs a markup element ID with text. Most IDs are resource keys
        /// resolved from the AA resource set, while mId, mId1 and getMessageNote carry the values
        /// Page_Load chose.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult { Id = "AA_Price_GenerateDetailPrice", Text = this.GetGlobalResourceObject("AA", "AA_Price_GenerateDetailPrice") });
            context.AddResults(new ReplaceTextResult { Id = "AA_GeneratePriceDetail_Title", Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_Title") });
            context.AddResults(new ReplaceTextResult { Id = "AA_GeneratePriceDetail_AgreementPrice", Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementPrice") });
            context.AddResults(new ReplaceTextResult { Id = "AA_GeneratePriceDetail_AgreementDiscount", Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_AgreementDiscount") });
            context.AddResults(new ReplaceTextResult { Id = "AA_GeneratePriceDetail_TransactionPrice", Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_TransactionPrice") });
            context.AddResults(new ReplaceTextResult { Id = "mId1", Text = this.mId1 });
            context.AddResults(new ReplaceTextResult { Id = "AA_GeneratePriceDetail_EffectiveStartDate", Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_EffectiveStartDate") });
            context.AddResults(new ReplaceTextResult { Id = "AA_GeneratePriceDetail_EffectiveEndDate", Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_EffectiveEndDate") });
            context.AddResults(new ReplaceTextResult { Id = "mId", Text = this.mId });
            context.AddResults(new ReplaceTextResult { Id = "AA_GeneratePriceDetail_UseQuantity", Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_UseQuantity") });
            context.AddResults(new ReplaceTextResult { Id = "getMessageNote", Text = this.getMessageNote });
            
            // The base method runs only after all replacement results have been added to the
            // context.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            //ajaxpro的注册方法
            Utility_RWS.RegisterTypeForAjax(typeof(GenerateDetailPrice));

            // InitControls runs on every request, postbacks included, so button text, input
            // attributes and column precisions are set again each time.
            InitControls();

            if (!this.IsPostBack)
            {
                // The mId query value chooses the note: aa4002, aa4007 and aa4009 get the first
                // note and set mId to "none". Any other value gets the general note and leaves mId
                // empty.
                if (base.Request.QueryString["mId"].ToString() == "aa4002" ||
                    base.Request.QueryString["mId"].ToString() == "aa4007" ||
                    base.Request.QueryString["mId"].ToString() == "aa4009")
                {
                    this.mId = "none";
                    this.getMessageNote = this.GetGlobalResourceObject("AA","AA_GeneratePriceDetail_Note1").ToString();
                }
                else
                {
                    this.getMessageNote = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_Note").ToString();
                }

                // This test is narrower than the one above: aa4009 sets mId but leaves mId1 empty.
                if (base.Request.QueryString["mId"].ToString() == "aa4002" || base.Request.QueryString["mId"].ToString() == "aa4007")
                {
                    mId1 = "none";
                }
            }
        }

        #region 初始化控件

        /// <summary>
        /// 初始化控件状态
        /// </summary>
        private void InitControls()
        {
            this.btnOK.Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_OK").ToString();
            this.btnCancel.Text = this.GetGlobalResourceObject("AA", "AA_GeneratePriceDetail_Cancel").ToString();

            //添加控件样式属性
            this.txtAgreementDiscount.Attributes.Add("Format", "Percent");
            // The discount input allows four decimal places and at most nine characters.
            this.txtAgreementDiscount.Attributes.Add("precision", "4");
            this.txtAgreementDiscount.Attributes.Add("maxLength", "9");

            // Only when mId is aa4009 does the price box take its precision from the account's
            // PricePrecision option.
            if (base.Request.QueryString["mId"].ToString() == "aa4009")
            {
                this.txtAgreementPrice.Attributes.Add("precision",
                    this.accountOptionService.GetPriceDecimalDigits("PricePrecision").ToString());
                this.txtAgreementPrice.Attributes.Add("maxLength", "9");
            }

            this.txtAgreementPrice.Attributes.Add("maxLength", "200");
            // Both quantity columns allow the account's quantity decimals plus nine more
            // characters. For example, with two decimals MaxLength becomes 11.
            int quantityPrecision = this.accountOptionService.GetQuantityDecimalDigits("QuantityPrecision");
            TongColumn quantityFloor = this.gridQuantity.ColumnFromName("quantityFloor");
            quantityFloor.Precision = quantityPrecision;
            quantityFloor.MaxLength = quantityPrecision + 9;
            TongColumn quantityCeiling = this.gridQuantity.ColumnFromName("quantityCeiling");
            quantityCeiling.Precision = quantityPrecision;
            quantityCeiling.MaxLength = quantityPrecision + 9;

            // The discount column in the tier grid uses percent format, six decimals and an
            // MLength of 9.
            TongColumn agreementDiscount = this.gridQuantity.ColumnFromName("agreementDiscount");
            agreementDiscount.Format = "Percent";
            agreementDiscount.Precision = 6;
            agreementDiscount.MLength = 9;
            
        }
        #endregion

        #region 协议价明细批量生成

        /// <summary>
        /// 存货协议价明细批量生成
        /// </summary>
        /// <param name="priceType">控制调用哪个生成协议价方法参数</param>
        /// <param name="agreementPrice">对应协议价-transactionType</param>
        /// <param name="agreementPriceHidden">对应协议价公式(隐藏值)-transformula</param>
        /// <param name="agreementDiscount">对应协议折扣</param>
        /// <param name="transactionPrice">对应成交价-markupType</param>
        /// <param name="transactionPriceHidden">对应成交价公式(隐藏值)-markupFormula</param>
        /// <param name="dtStartDate">生效开始日期</param>
        /// <param name="dtEndDate">生效结束日期</param>
        /// <param name="updateAll">是否转换所有</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Execute1(int priceType, string agreementPrice, string agreementPriceHidden, decimal agreementDiscount, string transactionPrice,string transactionPriceHidden, DateTime dtStartDate, DateTime dtEndDate, int updateAll)
        {
            // Checks run in this order: date range, then price type, then selected rows. Each
            // failed check returns a message string without calling the service, so the caller
            // receives either an error text or the service's own result.
            if (dtStartDate > dtEndDate)
            {
                return this.GetGlobalResourceObject("AA", "AA_PriceDetail_DateError").ToString();
            }

            // A negative priceType is reported as a missing mId parameter in the page URL.
            if (priceType < 0)
            {
                return "URL配置错误，缺少mId参数";
            }

            // A null condition means no rows were selected; the method returns before it fetches
            // the service.
            String wherePart = PriceRowsCondition(priceType, updateAll);
            if (wherePart == null)
            {
                return "请选择您要生成协议价的记录！";
            }

            // The service is fetched on each call; the as cast gives null if the factory returns
            // some other type.
            IPriceStrategyService pricePlan = ServiceFactory.getService() as IPriceStrategyService;

#pragma warning disable
            // priceType chooses the service method. Types 1 and 3 also pass the effective date
            // range, while 0 and every other value omit it; 2 and any value above 3 go to the
            // customer-class method.
            if (priceType == 1)
            {
                return pricePlan.GenerateDetailPrice(priceType, wherePart, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden, dtStartDate, dtEndDate);
            }
            else if (priceType == 0)
            {
                return pricePlan.GenerateCustomerDetailPrice(priceType, wherePart, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden);
            }
            else if (priceType == 3)
            {
                return pricePlan.GenerateOutSourcedDetailPrice(priceType, wherePart, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden, dtStartDate, dtEndDate);
            }
            else
            {
                return pricePlan.GenerateCustomerClassDetailPrice(priceType, wherePart, agreementPrice, agreementPriceHidden, agreementDiscount, transactionPrice, transactionPriceHidden);
            }
#pragma warning restore

        }

        /// <summary>
        /// 存货协议价明细批量生成
        /// </summary>
        /// <param name="priceType">控制生成往来单位方式参数</param>
        /// <param name="dtoList">全名称、协议价、协议折扣、成交价DTOLIst集合</param>
        /// <param name="dtStartDate">生效开始日期</param>
        /// <param name="dtEndDate">生效结束日期</param>
        /// <param name="updateAll">是否转换所有</param>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string Execute2(int priceType, object dtoList, DateTime dtStartDate, DateTime dtEndDate, int updateAll)
        {
            // Same validation order and messages as Execute1: date range, then price type, then
            // selected rows.
            if (dtStartDate > dtEndDate)
            {
                return this.GetGlobalResourceObject("AA", "AA_PriceDetail_DateError").ToString();
            }

            if (priceType < 0)
            {
                return "URL配置错误，缺少mId参数";
            }

            String wherePart = PriceRowsCondition(priceType, updateAll);
            if (wherePart == null)
            {
                return "请选择您要生成协议价的记录！";
            }

            IPriceStrategyService pricePlan = ServiceFactory.getService() as IPriceStrategyService;

            // Unlike Execute1, every priceType goes to the same GenerateDetailPrice overload,
            // which receives the grid rows as dtoList together with the date range.
            return pricePlan.GenerateDetailPrice(priceType, wherePart, dtoList, dtStartDate, dtEndDate);
        }

        /// <summary>
        /// The condition on the price rows that Execute1 and Execute2 generate details for: the user's saved list
        /// filter of the price type's page, and unless updateAll is 1 the rows selected there; null when none is selected.
        /// </summary>
        private String PriceRowsCondition(int priceType, int updateAll)
        {
            // Each session key includes the user ID, so every user's saved filter and selection
            // are stored separately.
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            object obj = null;

            // priceType maps to a list page key: 0 to AA4002, 1 to AA4004, 2 to AA4007 and 3 to
            // AA4009. Any other value reads no filter.
            if (priceType == 0)
            {
                obj = TPContext.Current.Session[$"AA4002_{userInfo.UserID}_WhereOql"];
            }
            else if (priceType == 1)
            {
                obj = TPContext.Current.Session[$"AA4004_{userInfo.UserID}_WhereOql"];
            }
            else if (priceType == 2)
            {
                obj = TPContext.Current.Session[$"AA4007_{userInfo.UserID}_WhereOql"];
            }
            else if (priceType == 3)
            {
                obj = TPContext.Current.Session[$"AA4009_{userInfo.UserID}_WhereOql"];
            }

            // With no saved filter the condition starts as 1=1, so the " and ..." clause added
            // later still joins onto a complete condition.
            String wherePart = obj == null ? "1=1" : obj.ToString();

            // When updateAll is 1, the saved filter alone is returned and no selection is read.
            if (updateAll == 1) //如果默认转换则按照条件转
            {
            }
            else //否则按选中的转换
            {
                UserInfo user = (UserInfo)TPContext.Current.User;
                string partString = string.Empty;
                string priceString = string.Empty;
                string selectValue = string.Empty;

                // The selected IDs come from the PriceBatchUpdate session entry of the same page
                // key, stored as one string separated by '|'. A missing or empty entry leaves
                // selectValue empty.
                if (priceType == 1)
                {
                    if (TPContext.Current.Session[$"PriceBatchUpdate_AA4004{user.UserID}"] != null && !string.IsNullOrEmpty(TPContext.Current.Session[$"PriceBatchUpdate_AA4004{user.UserID}"].ToString()))
                    {
                        selectValue = TPContext.Current.Session[$"PriceBatchUpdate_AA4004{user.UserID}"].ToString();
                    }
                }
                else if (priceType == 0)
                {
                    if (TPContext.Current.Session[$"PriceBatchUpdate_AA4002{user.UserID}"] != null && !string.IsNullOrEmpty(TPContext.Current.Session[$"PriceBatchUpdate_AA4002{user.UserID}"].ToString()))
                    {
                        selectValue = TPContext.Current.Session[$"PriceBatchUpdate_AA4002{user.UserID}"].ToString();
                    }
                }
                else if (priceType == 2)
                {
                    if (TPContext.Current.Session[$"PriceBatchUpdate_AA4007{user.UserID}"] != null && !string.IsNullOrEmpty(TPContext.Current.Session[$"PriceBatchUpdate_AA4007{user.UserID}"].ToString()))
                    {
                        selectValue = TPContext.Current.Session[$"PriceBatchUpdate_AA4007{user.UserID}"].ToString();
                    }
                }
                else if (priceType == 3)
                {
                    if (TPContext.Current.Session[$"PriceBatchUpdate_AA4009{user.UserID}"] != null && !string.IsNullOrEmpty(TPContext.Current.Session[$"PriceBatchUpdate_AA4009{user.UserID}"].ToString()))
                    {
                        selectValue = TPContext.Current.Session[$"PriceBatchUpdate_AA4009{user.UserID}"].ToString();
                    }
                }

                // Each ID becomes a quoted literal with its single quotes doubled. For "a|b'c" the
                // loop builds "'a','b''c',", and TrimEnd then drops the trailing comma.
                string[] valueList = selectValue.Split('|');
                foreach (string s in valueList)
                {
                    priceString = priceString + "'" + s.Replace("'", "''") + "',";
                }
                priceString = priceString.TrimEnd(',');

                // The ID column is qualified by the DTO name of the page's price type. For a
                // priceType outside 0 to 3, partString stays empty and only the filter remains.
                if (priceString.Length > 1)
                {
                    if (priceType == 1)
                    {
                        partString = " and VendorInventoryPriceDTO.ID IN(" + priceString + ") ";
                    }
                    else if (priceType == 0)
                    {
                        partString = " and CustomerInventoryPriceDTO.ID IN(" + priceString + ") ";
                    }
                    else if (priceType == 2)
                    {
                        partString = " and PartnerClassPriceDTO.ID IN(" + priceString + ") ";
                    }
                    else if (priceType == 3)
                    {
                        partString = " and OutSourcedVendorInventoryPriceDTO.ID IN(" + priceString + ") ";
                    }
                }
                else
                {
                    // Execute1 and Execute2 turn this null into their select-records message.
                    return null;
                }

                // For example, with priceType 1, filter "Status=1" and IDs a and b, the result is
                // "Status=1 and VendorInventoryPriceDTO.ID IN('a','b') ".
                wherePart = wherePart + partString;
            }

            return wherePart;
        }

        /// <summary>
        /// 获取单价小数精度
        /// </summary>
        [AjaxMethod]
        public int GetPriceDecimalDigits()
        {
            // Client script reaches this through AjaxPro. It returns the account's PricePrecision
            // setting, the same value InitControls applies to the price box for aa4009.
            return this.accountOptionService.GetPriceDecimalDigits("PricePrecision");
        }

        /// <summary>
        /// 获取单价整数位数
        /// </summary>
        [AjaxMethod]
        public int GetPriceIntDigits()
        {
            // Calls the same account option method as GetPriceDecimalDigits but with the
            // PriceIntegeration key, and returns that option's value.
            return this.accountOptionService.GetPriceDecimalDigits("PriceIntegeration");
        }
        #endregion
        
    }
}
