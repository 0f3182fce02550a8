/*
 * Sets up an inventory picker: a reference combo box showing its list in a drop-down grid, plus a
 * hidden field carrying the SAWorkflow account option to the page. Page_Load reads that option and
 * configures the combo. It then looks up the cached column set and match mode for the grid's key
 * and gives the grid a deduplicated field list. Unlike the customer page, no DropDownWhere or
 * RefWhere filters are set here. CollectControls passes only the container, info label and combo
 * to the voucherTreeView view.
 */
using System;
using System.Collections.Generic;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Cache;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.BAP.Web.Base;
using Lanmeria.EAP.TSystem.Web.UI;
using Ufida.T.BAP.Base.Services;
using Ufida.T.BAP.DTO;
using Ufida.T.BAP.Web.Service;
using Ufida.T.BAP.Web.Manager;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using AjaxPro;
using Ufida.T.EAP.DataStruct.DataCache;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO;
using Lanmeria.EAP.Base.Utils;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Interface.Voucher;
using Ufida.T.EAP.Aop;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Message.DTO;
using Ufida.T.BAP.Base.Util;
using Ufida.T.SD.Interface;
using Ufida.T.SD.DTO;
using Ufida.T.EAP.QueryExt.DTO;
using Lanmeria.EAP.TSystem.Web.UI.Exceptions;
using Ufida.T.EAP.WebControls;
using Lanmeria.EAP.RWS.Base.Core;
using Ufida.T.EAP.AopBase;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.Interface;
using Ufida.T.AA.DTO;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP.QueryExt.Web;
using Ufida.T.BAP.Web.BaseInfo;

using Ufida.T.AA.Web.AA;
using Ufida.T.SM.Login.UIP_RWS;
using Ufida.T.EAP.Privilege.Interface;
using Lanmeria.EAP.TSystem.Web;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.BAP.Base.Method;
using Ufida.T.EAP.Privilege.UIP_RWS;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BaseInfo.AA.QueryForm;

namespace Lanmeria.EAP.RWS.UIP.BaseInfo.CharacterCentre
{
    public class InventoryCentre : TongPage
    {
        #region Controls
        private readonly Label Direction = new Label() { ID = "Direction" };
        private readonly HiddenField HiddenField1 = new HiddenField() { ID = "HiddenField1" };
        private readonly HtmlGenericControl voucherContainer = new HtmlGenericControl("div") { ID = "voucherContainer" };
        private readonly Literal BizInfoLabel = new Literal() { ID = "BizInfoLabel" };
        private readonly DropDownGrid DropDownGrid1 = new DropDownGrid() { ID = "DropDownGrid1" };
        private readonly RefComboBox refInventory = new RefComboBox() { ID = "refInventory" };
        IInventoryService inventoryService = ServiceFactory.getService() as IInventoryService;
        /// <summary>
        /// Resolved at field initialization and queried in Page_Load for the SAWorkflow option.
        /// </summary>
        Ufida.T.SM.AccountOption.Interface.IAccountOptionService accountOptionService = ServiceFactory.getService() as Ufida.T.SM.AccountOption.Interface.IAccountOptionService;
        /// <summary>
        /// Public, and "0" until Page_Load replaces it with the option value and copies that into
        /// HiddenField1.
        /// </summary>
        public string saWorkFlowValue = "0";
        #endregion
        #region Methods

        protected override void Page_PreLoad()
        {
            AddControls(Direction);
            AddControls(HiddenField1);
            AddControls(voucherContainer);
            AddControls(BizInfoLabel);
            AddControls(DropDownGrid1);
            AddControls(refInventory);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // GetAccValue is called with null as its first argument. Convert.ToString turns a null
            // result into an empty string, so the hidden field then holds "" rather than "0".
            saWorkFlowValue = Convert.ToString(accountOptionService.GetAccValue(null, "SAWorkflow"));
            HiddenField1.Value = saWorkFlowValue;

            Direction.Text = this.GetGlobalResourceObject("AA", "DirectionTitle").ToString();
            DropDownGrid1.ID = "DropDownGrid1";
            DropDownGrid1.AllowEdit = false;

            refInventory.ID = "refInventory";
            refInventory.RenderInitScript = false;
            // DropDownPanelID links the combo to DropDownGrid1 by its ID string, so both IDs must
            // stay in step.
            refInventory.DropDownPanelID = "DropDownGrid1";
            refInventory.RefDataSource = "RefInventoryDTO";
            refInventory.RefObject = "InventoryDTO";
            refInventory.ShowRefButton = true;
            refInventory.ShowComboButton = false;
            refInventory.AllowAdd = false;
            refInventory.AutoLoadData = true;
            refInventory.AddExtendAttribute("fieldType", "DTO");
            refInventory.DropDownStyle = EnumDropDownStyle.Floatable;
            refInventory.RefAddPage = "~/BAPView/BaseInfoCard.aspx?sysId=aa&mId=aa1003&pId=baseInfoCardView";
            refInventory.AllowColumnSet = false;
            // Lowered key built from RefObject; here it becomes "dropdowngrid_inventorydto".
            string dropDownGridName = "DropDownGrid_" + refInventory.RefObject;//都是小写，DropDownGrid_+DTO名
            dropDownGridName = dropDownGridName.ToLower();

            // The column cache is initialized before its dictionaries are read. A key missing from
            // either dictionary simply skips that setting.
            VoucherHelper.InitDropDownGridColumns();
            Dictionary<string, string> refColumns = null;
            Dictionary<string, string> refDropDownMatchModes = null;
            refColumns = DataCache.DropDownColumnSetCache.RefDropDownColumns;
            refDropDownMatchModes = DataCache.DropDownColumnSetCache.RefDropDownMatchModes;
            if (refColumns.ContainsKey(dropDownGridName))
            {
                refInventory.RefDropDownFields = refColumns[dropDownGridName];
            }
            if (refDropDownMatchModes.ContainsKey(dropDownGridName))
            {
                // Match mode "2" adds no attribute. Any other cached value becomes the
                // dropDownGridMatchMode extended attribute.
                if (refDropDownMatchModes[dropDownGridName] != "2")
                {
                    refInventory.AddExtendAttribute("dropDownGridMatchMode", refDropDownMatchModes[dropDownGridName]);
                }
            }

            string refFields = refInventory.RefDropDownFields;
            string allRefFields = string.Empty;//给参照的所有Field用，因参照Field之间可能交叉重合，故要做下面处理
            if (!string.IsNullOrEmpty(refFields))
            {
                // Only the text before each ':' is kept, and a name already present as ",name," is
                // skipped. Example: "name:100,spec:80,spec:40" gives "name,spec,".
                string[] columns = refFields.Split(new char[] { ',' });
                foreach (string column in columns)
                {
                    string field = column.Split(new char[] { ':' })[0] + ",";
                    if (allRefFields.IndexOf("," + field) < 0)
                    {
                        allRefFields += field;
                    }
                }
            }
            // The grid gets the comma-terminated list, or an empty string when no drop-down fields
            // were found.
            DropDownGrid1.AllRefDropDownFields = allRefFields;
        }

        #region Views
        protected override string ViewName
        {
            get { return "voucherTreeView"; }
        }
        #endregion
        protected override Dictionary<string, Control> CollectControls()
        {
            // The hidden field, direction label and grid are registered in Page_PreLoad but are
            // left out of this map.
            return new Dictionary<string, Control>
            {
                {"voucherContainer", this.voucherContainer},
                {"bizInfoLabel", this.BizInfoLabel},
                {"refInventory", refInventory}
            };
        }
        #endregion
    }
}
