/*
 * Lists the salary items of the wage classes named in the query string in a grid with an editable
 * display-order column, and offers an Ajax method that saves new orders. The constructor builds
 * the grid and Page_PreLoad adds it to the page. Page_Load then registers the Ajax type, defines
 * the columns and binds the rows. Each row holds the loaded sequence twice: once in the editable
 * ItemNumber and once in the hidden ItemOldNumber, so the original value stays beside the edited
 * one. SaveItemSequence passes the posted list straight to the salary item service and returns
 * that service's string result.
 */
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.UIP.App_Code;
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.FI.Interface;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// 工资项目拖动顺序
    /// </summary>
    [AjaxNamespace("DragDesign_SetSalaryItemSequence")]
    public class SetSalaryItemSequence : BasePage
    {
        #region 属性
        /// <summary>
        /// One grid instance serves the whole page life cycle: it is created in the constructor,
        /// added in Page_PreLoad, and given columns and data in Page_Load.
        /// </summary>
        private readonly TongGrid gridItem;                         //表格区域
        #endregion

        #region 构造函数
        public SetSalaryItemSequence()
        {
            // ReadOnly is false at grid level so that the ItemNumber column can be edited, while
            // each other column is set read-only on its own.
            gridItem = new TongGrid
            {
                ID = "gridItem",
                ReadOnly = false,
                FillMargins = false,
                RowHeaderVisible = true,
                Width = new Unit("456px"),
                Height = new Unit("490px"),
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
                StatusBarVisible = false,
            };
        }
        #endregion


        #region 方法
        protected override void Page_PreLoad()
        {
            gridItem.Attributes["meta:resourcekey"] = "sgLanMuSetResource1";
            // The grid is added here, before Page_Load runs, so it is already part of the page
            // when InitGrid and LoadData configure and bind it.
            this.AddControls(gridItem);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The order matters: the Ajax type is registered first, columns are defined next,
                // and rows are bound last. An exception from any step goes to the shared exception
                // handler and skips the steps after it.
                ResponseScriptAfter();
                InitGrid();
                LoadData();
            }
            catch (Exception ex)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        private void InitGrid()
        {
            // Names the client script function that the grid calls when a cell value changes.
            gridItem.OnValueChange = "onValueChangeHandler";

            TextBoxColumn dcItemCode = new TextBoxColumn("ItemCode", "项目编码");         //工资项编码
            dcItemCode.DataType = typeof(string).ToString();
            dcItemCode.ReadOnly = true;
            dcItemCode.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(110);
            dcItemCode.Visible = true;
            gridItem.Columns.Add(dcItemCode);

            TextBoxColumn dcItemName = new TextBoxColumn("ItemName", "项目名称");         //工资项名称
            dcItemName.DataType = typeof(string).ToString();
            dcItemName.ReadOnly = true;
            dcItemName.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(228);
            dcItemName.Visible = true;
            gridItem.Columns.Add(dcItemName);

            TextBoxColumn dcItemNumber = new TextBoxColumn("ItemNumber", "显示顺序");      //显示顺序
            dcItemNumber.DataType = typeof(int).ToString();
            dcItemNumber.ReadOnly = false;
            dcItemNumber.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(96);
            dcItemNumber.Visible = true;
            // Limits input to five characters, so the largest order that can be typed is 99999.
            dcItemNumber.MaxLength = 5;
            dcItemNumber.UserPrompt = string.Empty;

            gridItem.Columns.Add(dcItemNumber);

            // The hidden copy of the sequence as it was loaded, kept next to the editable
            // ItemNumber.
            TextBoxColumn dcItemOldNumber = new TextBoxColumn("ItemOldNumber", "旧顺序");      //之前的显示顺序
            dcItemOldNumber.DataType = typeof(int).ToString();
            dcItemOldNumber.ReadOnly = true;
            dcItemOldNumber.Width = Lanmeria.EAP.TSystem.Web.UI.WebControls.Unit.Pixel(10);
            dcItemOldNumber.Visible = false;
            gridItem.Columns.Add(dcItemOldNumber);
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            DataTable dt = SelectTable();
            gridItem.DataSource = dt;
            gridItem.DataBind();
            // Hides the row header after binding, although the constructor turned it on.
            gridItem.RowHeaderVisible = false;
        }

        /// <summary>
        /// 数据表格加载数据
        /// </summary>
        /// <returns></returns>            
        private DataTable SelectTable()
        {
            DataTable dt = new DataTable();	
            //定义行标题          
            dt.Columns.Add("ItemCode");	
            dt.Columns.Add("ItemName");
            dt.Columns.Add("ItemNumber");
            dt.Columns.Add("ItemOldNumber");
            string wageClassIds = this.Request.QueryString["WageClassIDs"];
            List<string> safeIds = new List<string>();
            // Splits the comma-separated IDs, trims each one, and keeps only the pieces that parse
            // as long, written back in canonical form. For example, "12, 7,abc" becomes "12" and
            // "7", joined as "12,7".
            foreach (string id in wageClassIds.ToString().Split(','))
            {
                long value;
                if (long.TryParse(id.Trim(), out value))
                    safeIds.Add(value.ToString());
            }
            // Asks only for displayed items (Display=1) of those classes, sorted by sequence
            // number and then by code.
            string criteria = string.Format("SalaryItemDTO.salaryClassId in ({0}) and SalaryItemDTO.Display=1 order by SalaryItemDTO.sequenceNumber, SalaryItemDTO.Code",
                string.Join(",", safeIds));
            // Requests three fields. Each returned row is then read by the keys "Code", "Name" and
            // "sequenceNumber".
            UFTable wageItemTable = (ServiceFactory.getService() as ISalaryItemService).FindTable("code,name,sequenceNumber", criteria);
            // A null or empty result leaves the table with columns only, so the grid binds no
            // rows.
            if (wageItemTable != null && wageItemTable.Count > 0)
            {
                for (int i = 0; i < wageItemTable.Count; i++)
                {
                    DataRow row = dt.NewRow();
                    row["ItemCode"] = wageItemTable[i]["Code"].ToString();
                    row["ItemName"] = wageItemTable[i]["Name"].ToString();
                    row["ItemNumber"] = wageItemTable[i]["sequenceNumber"].ToString();
                    // At load time the hidden old order is the same as the displayed order.
                    row["ItemOldNumber"] = wageItemTable[i]["sequenceNumber"].ToString();
                    dt.Rows.Add(row);
                }
            }

            return dt;
        }

        /// <summary>
        /// 响应脚本后处理
        /// </summary>
        private void ResponseScriptAfter()
        {
            // Registers this page type for AjaxPro so that client script can call SaveItemSequence
            // under the DragDesign_SetSalaryItemSequence namespace.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(SetSalaryItemSequence));
        }

        /// <summary>
        /// 保存拖动顺序
        /// </summary>
        /// <param name="wageItemNameIds">工资项名称Id列表</param>
        /// <returns></returns>
        [AjaxMethod]
        public string SaveItemSequence(List<WageItemNumber> wageItemNameIds)
        {
            // The service is resolved on every call instead of being cached in a field.
            var wageItemService = ServiceFactory.getService() as ISalaryItemService;

            return wageItemService.SaveItemSequence(wageItemNameIds);
        }
        #endregion
    }
}
