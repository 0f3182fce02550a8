/*
 * Builds a filter dialog with an inventory-class picker, a pair of inventory pickers and a pair of
 * process pickers, each paired with a checkbox, plus OK and Cancel buttons. The picker boxes open
 * their lists in one shared drop-down grid. Page_Load registers AJAX helpers, sets captions and
 * client handler names, and, when the type query value is present, sets the data sources and SQL
 * filters that limit each picker. The filters combine an inventory-class condition from the
 * inventory-class service with data-permission fragments from PrivilegeManager. Validation and
 * closing happen in client script.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.AA.Interface;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.WebControls;
using Ufida.T.UIP.Util;
using System;

namespace Lanmeria.EAP.RWS.UIP.MP.Common
{
    [AjaxNamespace("GetData")]
    public class GetData : PageAspx
    {
        private readonly CheckBox cbInventoryClass = new CheckBox(){ID = "cbInventoryClass", TabIndex = 5};
        /// <summary>
        /// Read-only multi-select reference box; picking happens through the reference page, and
        /// its filter is replaced in Page_Load when type is given.
        /// </summary>
        private readonly MultiRefTextBox refInventoryClass = new MultiRefTextBox()
        {
            ID = "refInventoryClass",
            Width = new Unit(230, UnitType.Pixel),
            ReadOnly = true,
            RefPage = "~/CommonPage/RefPage.aspx",
            RefWhere = "",
            RefObject = "InventoryClassDTO",
            RefDataSource = "InventoryClassDTOOnlyTree",
            TabIndex = 6,
        };
        private readonly CheckBox cbInventory = new CheckBox(){ID = "cbInventory", TabIndex = 7};
        /// <summary>
        /// Both inventory boxes are read-only drop-down lists that open in the ddg grid, with the
        /// reference button shown and the combo button hidden.
        /// </summary>
        private readonly RefComboBox refInventory1 = new RefComboBox(){ID = "refInventory1", ShowRefButton = true, ShowComboButton = false, ReadOnly = true, AllowAdd = false, RefObject = "InventoryDTO", AutoLoadData = true, DropDownStyle = EnumDropDownStyle.DropDownList, DropDownPanelID = "ddg", Width = 100, AllowEdit = true, RefPage = "~/CommonPage/RefPage.aspx", RefDataSource = "RefInventoryDTO", TabIndex = 8, AllowColumnSet = false };
        private readonly RefComboBox refInventory2 = new RefComboBox(){ID = "refInventory2", ShowRefButton = true, ShowComboButton = false, ReadOnly = true, AllowAdd = false, RefObject = "InventoryDTO", AutoLoadData = true, DropDownStyle = EnumDropDownStyle.DropDownList, DropDownPanelID = "ddg", Width = 100, AllowEdit = true, RefPage = "~/CommonPage/RefPage.aspx", RefDataSource = "RefInventoryDTO", TabIndex = 9, AllowColumnSet = false };
        private readonly CheckBox processCheckbox = new CheckBox() { ID = "processCheckbox", Text="", Checked=false,  TabIndex = 10 };
        /// <summary>
        /// The process boxes are set up like the inventory ones but point at process data and carry
        /// their own business code.
        /// </summary>
        private readonly RefComboBox refProcess1 = new RefComboBox() { ID = "refProcess1", ShowRefButton = true, ShowComboButton = false, ReadOnly = true, AllowAdd = false, RefObject = "ProcessDTO", AutoLoadData = true, DropDownStyle = EnumDropDownStyle.DropDownList, DropDownPanelID = "ddg", Width = 100, AllowEdit = true, RefPage = "~/CommonPage/RefPage.aspx", RefDataSource = "RefProcessDTO", TabIndex = 8, RefBussCode = "AA1112", AllowColumnSet = false };
        private readonly RefComboBox refProcess2 = new RefComboBox(){ ID = "refProcess2", ShowRefButton = true, ShowComboButton = false, ReadOnly = true, AllowAdd = false, RefObject = "ProcessDTO", AutoLoadData = true, DropDownStyle = EnumDropDownStyle.DropDownList, DropDownPanelID = "ddg", Width = 100, AllowEdit = true, RefPage = "~/CommonPage/RefPage.aspx", RefDataSource = "RefProcessDTO", TabIndex = 8, RefBussCode = "AA1112", AllowColumnSet = false };
        /// <summary>
        /// OK only runs client-side Validate and never posts back; Cancel just closes the window.
        /// </summary>
        private readonly Button btnOK = new Button(){ID = "btnOK", OnClientClick = "javascript:Validate();return false;", TabIndex = 12, CssClass = "btn_normal big"};
        private readonly Button btnCancel = new Button(){ID = "btnCancel", OnClientClick = "javascript:window.close();return false;", TabIndex = 13, CssClass = "btn_normal big"};
        /// <summary>
        /// The drop-down panel named by DropDownPanelID in all four combo boxes, so it must keep
        /// the ID "ddg".
        /// </summary>
        private readonly DropDownGrid ddg = new DropDownGrid() { ID = "ddg", AutoLoadData = true };

        protected override void Page_PreLoad()
        {
            AddControls(new Control[] { cbInventoryClass });
            AddControls(new Control[] { refInventoryClass });
            AddControls(new Control[] { cbInventory });
            AddControls(new Control[] { refInventory1 });
            AddControls(new Control[] { refInventory2 });
            AddControls(new Control[] { processCheckbox });
            AddControls(new Control[] { refProcess1 });
            AddControls(new Control[] { refProcess2 });
            AddControls(new Control[] { btnOK });
            AddControls(new Control[] { btnCancel });
            AddControls(new Control[] { ddg });
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Used only to get the data-permission SQL appended to the inventory and process
            // filters.
            var PrivilegeManager = new PrivilegeManager();
            Utility_RWS.RegisterTypeForAjax(typeof(RefSetHelper));
            // Registered on every request, postbacks included, so the client has the helper
            // proxies on each response.
            Ufida.T.EAP.WebController.AjaxHelper.Register();

            string strType = Request.QueryString["type"];

            // These are names of client-side functions, not server events; both inventory boxes
            // share one handler.
            refInventoryClass.OnRefClicked = "InventoryClassRefChangeHandler";

            refInventory1.OnRefChanged = refInventory2.OnRefChanged = "InventoyRefChangeHandler";

            cbInventoryClass.Text = GetGlobalResourceObject("AA", "ClientTip_InventoryClassList_008").ToString();
            cbInventory.Text = GetGlobalResourceObject("AA", "AA_Price_Inventory").ToString();
            processCheckbox.Text = "工序";
            // Fetched on every load, even when type is absent and the value goes unused.
            var filterWhere = (ServiceFactory.getService() as IInventoryClassService).GetInventoryClassRefWhere(true);
            // Without a type value, the pickers keep their initializer settings: an empty class
            // filter and no filters on the inventory and process boxes.
            if (!string.IsNullOrEmpty(strType))
            {
                refInventoryClass.RefDataSource = "InventoryClassDTOOnlyTree";
                refInventoryClass.RefWhere = "InventoryClassDTO.Disabled=0 and " + filterWhere + ":InventoryClassDTO.isEndNode=1";
                // The class checkbox and picker are shown only when inventory classification is
                // enabled.
                cbInventoryClass.Visible = refInventoryClass.Visible = GetSystemOption.HasInventoryClassified();
                refInventory1.RefDataSource = refInventory2.RefDataSource = "RefInventoryDTO";
                refInventory1.RefObject = refInventory2.RefObject = "InventoryDTO";
                refInventory1.RefBussCode = refInventory2.RefBussCode = "AA1022";
                // The reference filter is a class part and an inventory part joined by a colon.
                // With class filter F and permission SQL P, the result is
                // "InventoryClassDTO.Disabled=0 and F: InventoryDTO.Disabled=0 and (... ) and P",
                // listing only enabled self-made or requested items the user may see.
                refInventory1.RefWhere = refInventory2.RefWhere = "InventoryClassDTO.Disabled=0 and " + filterWhere +
                                                    ": InventoryDTO.Disabled=0 and (InventoryDTO.isMadeSelf=1 or InventoryDTO.isMadeRequest=1 ) and " +
                                                    PrivilegeManager.GetDataAuthSql("InventoryDTO");
                // The drop-down list filter holds only the inventory condition, without the class
                // part or the colon.
                refInventory1.DropDownWhere = refInventory2.DropDownWhere = "InventoryDTO.Disabled=0 and (InventoryDTO.isMadeSelf=1 or InventoryDTO.isMadeRequest=1 ) and " +
                                                          PrivilegeManager.GetDataAuthSql("InventoryDTO");


                refProcess1.RefDataSource = refProcess2.RefDataSource = "RefProcessDTO";
                refProcess1.RefObject = refProcess2.RefObject = "ProcessDTO";
                // Processes are limited to enabled ones with IsUseProcessSubunit = 1 that the user
                // has data rights to, both in the reference window and in the drop-down.
                refProcess1.RefWhere = refProcess2.RefWhere = "ProcessDTO.Disabled=0 and ProcessDTO.IsUseProcessSubunit = 1 and " +
                                                    PrivilegeManager.GetDataAuthSql("ProcessDTO");
                refProcess1.DropDownWhere = refProcess2.DropDownWhere = "ProcessDTO.Disabled=0 and ProcessDTO.IsUseProcessSubunit = 1 and " +
                                                    PrivilegeManager.GetDataAuthSql("ProcessDTO");

            }
            // Set on every load, postbacks included, unlike the type-dependent settings above,
            // which are also reapplied each time.
            btnOK.Text = GetGlobalResourceObject("AA", "AA_Price_BtnOK").ToString();
            btnCancel.Text = GetGlobalResourceObject("AA", "AA_Price_BtnCancel").ToString();
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
    }
}
