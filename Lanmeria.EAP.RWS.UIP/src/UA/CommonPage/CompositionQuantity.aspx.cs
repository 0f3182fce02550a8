/*
 * Serves a quantity-entry popup for one inventory item, with one grid row per unit of the item.
 * Page_PreLoad adds the grid, labels and buttons. Page_Load disables caching, publishes the
 * quantity precision to client script, reads InventoryID, UnitID and Unit2ID, and builds the grid
 * in float ("00") or fixed ("01") layout from the unit's change type, which also picks the tip
 * text. Page_LoadComplete then writes that change type into the page element "changeType". The
 * AjaxPro methods answer client calls: GetQuantity converts the entered quantities into two units,
 * and IsMainUnit reports a unit's main-unit flag.
 */
using System;
using System.Linq;
using System.Text;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.Domains;
using System.Data;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.BAP.Base;
using Ufida.T.UIP.Util;
using Ufida.T.EAP.DataImportExport.Util;



namespace Lanmeria.EAP.RWS.UIP.UA.CommonPage
{
    [AjaxNamespace("CompositionQuantity")]
    public class CompositionQuantity : PageAspx
    {
        private readonly Ufida.T.EAP.WebControls.Calculator Calculator = new Ufida.T.EAP.WebControls.Calculator
        {
            ID = "Calculator"
        };

        private readonly Ufida.T.EAP.WebControls.Grid.TongGrid TongGrid = new Ufida.T.EAP.WebControls.Grid.TongGrid
        {
            ID = "TongGrid",
            Height = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("170px"),
            Width = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit("478px")
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblTipTitle = new Label
        {
            ID = "lblTipTitle"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label lblTip = new Label
        {
            ID = "lblTip"
        };

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Button
        {
            ID = "btnOK",
            OnClientClick = "return btnOkClick()"};

        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel = new Button
        {
            ID = "btnCancel",
            OnClientClick = "return btnCancelClick()"
        };

        /// <summary>
        /// unitService serves IsMainUnit, and accountService supplies the precision values for the
        /// grid columns.
        /// </summary>
        IUnitService unitService = ServiceFactory.getService() as IUnitService;

        AccountInfo accountService=ServiceFactory.getService() as AccountInfo;

        string inventoryID;
        string unitID;
        string unit2ID;
        /// <summary>
        /// Set only by ProcessCompositionQuantity, to "00" or "01". It stays null when the unit has
        /// no group or no change type, and is read afterwards by InitCulture and Page_LoadComplete.
        /// </summary>
        public string changeType;

        protected override void Page_PreLoad()
        {
            AddControls(Calculator);
            AddControls(TongGrid);
            AddControls(lblTipTitle);
            AddControls(lblTip);
            AddControls(btnOK);
            AddControls(btnCancel);
            
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Runs after Page_Load, so the element receives the change type chosen there, or null
            // when none was chosen.
            context.AddResults(new ReplaceTextResult()
            {
                Id = "changeType",
                Text = changeType
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
            // Exposes the account's quantity precision to client script as a global; for example,
            // 2 yields "var QuantityDecimalDigits=2;".
            int digit = (ServiceFactory.getService() as AccountInfo).GetQuantityDecimalDigits("QuantityPrecision");
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append("var QuantityDecimalDigits=" + digit + ";");
            ClientScript.RegisterStartupScript(typeof(Lanmeria.EAP.TSystem.Web.UI.Page), "decimalDigit", strBuilder.ToString(), true);

            // An expiry one tick in the past, zero minutes and no-cache keep the browser from
            // reusing an earlier popup, so each opening rebuilds the grid for the current item.
            Response.ExpiresAbsolute = DateTime.Now.AddTicks(-1);
            Response.Expires = 0;
            Response.CacheControl = "no-cache";
            inventoryID = Request.QueryString["InventoryID"];
            unitID = Request.QueryString["UnitID"];
            unit2ID = Request.QueryString["Unit2ID"];
            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(CompositionQuantity));
            // The grid is filled before InitCulture because the tip text depends on the changeType
            // set here.
            ProcessCompositionQuantity(inventoryID, unitID, unit2ID);
            InitCulture();
        }

        void InitCulture()
        {
            Title = this.GetGlobalResourceObject("UA", "QuantityInput").ToString();
            btnOK.Text = this.GetGlobalResourceObject("UA", "UA_Common_ClientTip_OK").ToString();
            btnCancel.Text = this.GetGlobalResourceObject("UA", "UA_Common_ClientTip_Cancel").ToString();
            btnOK.ToolTip = btnOK.Text + "(Alt+O)";
            btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";
            lblTipTitle.Text = this.GetGlobalResourceObject("UA", "QuantityTipTitle").ToString();
            // Only "00" gives the float tip; "01" and a null change type both get the fixed tip.
            if (changeType == "00")
            {
                lblTip.Text = this.GetGlobalResourceObject("UA", "FloatQuantityTip").ToString();
            }
            else
            {
                lblTip.Text = this.GetGlobalResourceObject("UA", "FixedQuantityTip").ToString();
            }
        }
        
        void ProcessCompositionQuantity(string inventoryID, string unitID, string unit2ID)
        {
            //得到计量单位
            UnitDTO unitDTO = Ufida.T.UIP.Util.GetAAData.GetUnitDTO(unitID);
            // Without a unit group or change type, the grid gets no columns or data and changeType
            // stays null. Codes other than "00" and "01" end the same way.
            if (unitDTO.IdunitGroup != null && unitDTO.ChangeType1 != null)
            {
                //浮动换算时
                if (unitDTO.ChangeType1.Code == "00")
                {
                    changeType = "00";
                    SetFloatSetting(inventoryID);

                }
                else if (unitDTO.ChangeType1.Code == "01")
                {
                    changeType = "01";
                    SetRegularSetting(inventoryID);
                }
            }
        }
        //设置浮动换算下弹出页面的样式
        void SetFloatSetting(object idInventory)
        {
            TongGrid.Columns.Add("Symbol", "符号");
            TongGrid.Columns.Add("Unit_Name", "计量单位");
            // The entry column's MLength is 9 plus the quantity precision, so 2 decimal places
            // give 11.
            TongGrid.Columns.Add(new NumTextColumn("Sum", "数量")
            {
                FieldType = "Decimal",
                Precision = accountService.GetQuantityDecimalDigits("QuantityPrecision"),
                DataType = "System.Decimal",
                MLength = 9 + accountService.GetQuantityDecimalDigits("QuantityPrecision")
            });

            // The rate column is kept hidden in float mode, while Sum stays the only editable
            // column.
            TongGrid.Columns.Add(new TongColumn("RateOfExchange", "换算率")
            {
                Precision = accountService.GetConRateDecimalDigits("ProportionRatePrecision"),
                MLength = 9 + accountService.GetConRateDecimalDigits("ProportionRatePrecision"),
                Visible = false
            });
            TongGrid.ReadOnly = false;
            TongGrid.Columns.FromColumnName("Symbol").ReadOnly = true;
            TongGrid.Columns.FromColumnName("Unit_Name").ReadOnly = true;
            TongGrid.Columns.FromColumnName("Sum").ReadOnly = false;

            DataTable dataTable = GetUnitTable(idInventory, false).DataTable;
            DataColumn symbolColumn = new DataColumn("Symbol");
            // Every row shows "=" in float mode, against "+" in fixed mode.
            symbolColumn.DefaultValue = "=";
            dataTable.Columns.Add(symbolColumn);
            TongGrid.DataSource = dataTable;
            TongGrid.DataBind();
        }

        UFTable GetUnitTable(object idInventory, bool isFixed)
        {
            IInventoryService service = ServiceFactory.getService() as IInventoryService;
            string selections = "UnitDTO.id,UnitDTO.Name as Name,UnitDTO.ismainunit as IsMainUnit,rateOfExchange,InvUnitPriceDTO.idInventory";
            string conditions = string.Empty;
            // Single quotes are doubled because the ID is pasted into a condition string; for
            // example, O'1 becomes O''1. A null ID leaves the quotes around nothing.
            string inventory = idInventory == null ? null : idInventory.ToString().Replace("'", "''");
            // Fixed mode orders rows by exchange rate, largest first; float mode puts the main
            // unit first.
            if (isFixed)
            {
                conditions = "idInventory = '" + inventory + " ' order by rateOfExchange desc";
            }
            else
            {
                conditions = "idInventory = '" + inventory + " ' order by Unit.ismainunit desc";
            }

            return service.FindInvUnitInfo(selections, conditions);
        }

        //设置固定换算下弹出页面的样式
        void SetRegularSetting(object idInventory)
        {
            TongGrid.Columns.Add("Symbol", "符号");
            TongGrid.Columns.Add("MainUnit", "主计量标志");
            TongGrid.Columns.Add("Unit_Name", "单位");
            TongGrid.Columns.Add(new NumTextColumn("Sum", "数量")
            {
                FieldType = "Decimal",
                Precision = accountService.GetQuantityDecimalDigits("QuantityPrecision"),
                DataType = "System.Decimal",
                MLength = 9 + accountService.GetQuantityDecimalDigits("QuantityPrecision")
            });
            TongGrid.Columns.Add(new TongColumn("RateOfExchange", "换算率")
            {
                Precision = accountService.GetConRateDecimalDigits("ProportionRatePrecision"),
                DataType = "System.Double",
                MLength = 9 + accountService.GetConRateDecimalDigits("ProportionRatePrecision")
            });
            TongGrid.ReadOnly = false;
            TongGrid.Columns.FromColumnName("Symbol").ReadOnly = true;
            TongGrid.Columns.FromColumnName("MainUnit").ReadOnly = true;
            TongGrid.Columns.FromColumnName("Unit_Name").ReadOnly = true;
            TongGrid.Columns.FromColumnName("RateOfExchange").ReadOnly = true;
            TongGrid.Columns.FromColumnName("Sum").ReadOnly = false;
            // Unlike float mode, fixed mode adds its own Sum and MainUnit columns to the table
            // before binding.
            DataTable dataTable = GetUnitTable(idInventory, true).DataTable;
            DataColumn symbolColumn = new DataColumn("Symbol");
            symbolColumn.DefaultValue = "+";
            dataTable.Columns.Add(symbolColumn);
            DataColumn quantityColumn = new DataColumn("Sum");
            dataTable.Columns.Add(quantityColumn);
            DataColumn mainUnitMarkColumn = new DataColumn("MainUnit");
            dataTable.Columns.Add(mainUnitMarkColumn);
            // Rows whose Unit_IsMainUnit value prints as "1" get a "●" in MainUnit; all others get
            // an empty string.
            foreach (DataRow row in dataTable.Rows)
            {
                if (row["Unit_IsMainUnit"].ToString() == "1")
                {
                    row["MainUnit"] = "●";
                }
                else
                {
                    row["MainUnit"] = string.Empty;
                }
            }
            TongGrid.DataSource = dataTable;
            TongGrid.DataBind();
        }

        /// <summary>
        /// 输入数量，获取主计量单位和修改计量下的数量
        /// </summary>
        /// <param name="quantityArray">输入的数量数组(数量数组与计量单位名字数组的各个元素一一对应)</param>
        /// <param name="changeRateArray">单位的换算率数组(各个计量单位的换算率与输入的数量一一对应)</param>
        /// <param name="unitNameArray">计量单位名字数组(各个计量单位名字与输入的数量一一对应)</param>
        /// <param name="unitID">主计量单位的ID</param>
        /// <param name="unit2ID">修改计量下的ID</param>
        [AjaxMethod]
        public double[] GetQuantity(double[] quantityArray, double[] changeRateArray, string[] unitNameArray, string unitID, string unit2ID)
        {
            // Index 0 holds the quantity in the unit UnitID and index 1 the quantity in the unit
            // Unit2ID, both computed from the same entered row values.
            double[] quantityArrayResult = new double[2];
            double unitChangeRate = 0;
            double unit2ChangeRate = 0;
            //获取主计量单位和修改计量单位的换算率
            //得到主计量单位  
            UnitDTO unitDTO = Ufida.T.UIP.Util.GetAAData.GetUnitDTO(unitID);
            //修改计量 
            UnitDTO unit2DTO = Ufida.T.UIP.Util.GetAAData.GetUnitDTO(unit2ID);

            // Rates are found by matching unit names, not IDs. If names repeat, the last match
            // wins, and a unit whose name is not found keeps rate 0. The loop runs over the rate
            // array, so the name array must be at least as long.
            for (int i = 0; i < changeRateArray.Length; i++)
            {
                if (unitNameArray[i].Equals(unitDTO.Name))
                {
                    unitChangeRate = changeRateArray[i];
                }
                if (unitNameArray[i].Equals(unit2DTO.Name))
                {
                    unit2ChangeRate = changeRateArray[i];
                }
            }
            //求出主计量单位及修改计量下的数量
            quantityArrayResult[0] = GetQuantity(quantityArray, changeRateArray, unitChangeRate);
            quantityArrayResult[1] = GetQuantity(quantityArray, changeRateArray, unit2ChangeRate);
            return quantityArrayResult;
        }

        /// <summary>
        /// Adds each quantity times its rate to get a total in the base of the rates, then divides
        /// by the target unit's rate. For quantities [2, 3] with rates [1, 12], the total is
        /// 2·1+3·12=38. That gives 38 in a unit of rate 1 and 38/12≈3.167 in a unit of rate 12. A
        /// rate of 0 gives infinity or NaN under double division.
        /// </summary>
        private double GetQuantity(double[] quantityArray, double[] changeRateArray, double unitChangeRate)
        {
            double result=0;
            // The loop follows the quantity array, so the rate array must be at least as long.
            for (int i = 0; i < quantityArray.Length; i++)
            {
                result = result + changeRateArray[i] * quantityArray[i];
            }
            return result / unitChangeRate;
        }

        [AjaxMethod]
        public bool IsMainUnit(object id)
        {
            // Looks the unit up by ID and returns its IsMainUnit flag.
            return unitService.FindById(id).IsMainUnit;
        }
    }
}
