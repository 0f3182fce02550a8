/*
 * Builds a selection page where the user picks an inventory item, a BOM version, a unit, a
 * quantity and a level, plus two check-box options, and confirms through client-side script. Every
 * control is a readonly field built in its initializer. Page_PreLoad registers the fields on the
 * page. Page_Load disables caching, sets the quantity precision and calls InitControls for
 * captions and client handler names. It then sets up inventory filtering and add rights, and, when
 * an inventory ID is set, fills BOM, levels, inventory, unit and quantity from that item's default
 * BOM. Page_LoadComplete sends the current user ID to the client. Controls find each other by
 * string IDs, so renaming an ID means updating every DropDownPanelID or RefControlID that names
 * it.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Math;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.UIP.GlobalFunction;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WebControls;
using Ufida.T.SCM.Base;
using Ufida.T.SM.UIP;
using Ufida.T.SM.UIP.Base;
using Ufida.T.UIP.Privilege;
using Ufida.T.UIP.Util;
using Ufida.T.ST.UIP;

namespace Lanmeria.EAP.RWS.UIP.ST.ReceiveAndDispatch
{
    [AjaxNamespace("RatioDispatch")]
    public class RatioDispatch : PageAspx
    {
        protected override void Page_PreLoad()
        {
            // Registers each control field with the page; the drop-down panels go in before the
            // boxes that name them through DropDownPanelID.
            AddControls(form1);
            this.AddControls(this.DropDownGrid1);
            this.AddControls(this.DropDownGrid2);
            this.AddControls(this.DropDownGrid3);
            // DropDownComboList1 is the panel named by both txtBOM and txtLevel, so this inline
            // position applies to both lists.
            this.DropDownComboList1.AddStyle("left: 313px; top: 0px");
            this.AddControls(this.DropDownComboList1);
            this.LabInventory.Font.Size = new FontUnit("12px");
            this.AddControls(this.LabInventory);
            // The refdtoname attribute carries the same DTO name as the box's RefObject.
            this.txtInventory.Attributes["refdtoname"] = "InventoryDTO";
            this.AddControls(this.txtInventory);
            this.LabVersion.Font.Size = new FontUnit("12px");
            this.AddControls(this.LabVersion);
            this.txtBOM.Attributes["refdtoname"] = "BOMDTO";
            this.AddControls(this.txtBOM);
            this.LabUnit.Font.Size = new FontUnit("12px");
            this.AddControls(this.LabUnit);
            this.AddControls(this.txtUnit);
            this.LabQuantity.Font.Size = new FontUnit("12px");
            this.AddControls(this.LabQuantity);
            this.AddControls(this.txtQuantity);
            this.LabLevel.Font.Size = new FontUnit("12px");
            this.AddControls(this.LabLevel);
            this.AddControls(this.txtLevel);
            this.AddControls(this.chkIsMerge);
            this.AddControls(this.chkIsSortByOri);
            this.AddControls(this.btnOK);
            this.AddControls(this.btnCancel);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // Expects the current user to be a UserInfo: the `as` cast gives null for any other
            // type, and reading UserID then throws. The ID replaces the text of the client element
            // with id UserID.
            context.AddResults(new ReplaceTextResult[] 
            { 
                new ReplaceTextResult{Id = "UserID",Text= (TPContext.Current.User as UserInfo).UserID } 
            });
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A temporary BasePage is used only to register control CSS on this page.
            new Ufida.T.SM.UIP.Base.BasePage().RegCtlCss(this);

            // Any exception during setup goes to the handler from ExceptionHandlerFactory, which
            // handles it against this page instead of letting it propagate.
            try
            {
                this.Response.Expires = 0;
                this.Response.Cache.SetNoStore();
                this.Response.AppendHeader("Pragma", "no-cache");
                int decimalNumberLength = SCMFormat.GetQuantityPrecision();
                this.txtQuantity.AddExtendAttribute("fieldType", "Decimal");
                this.txtQuantity.AddExtendAttribute("precision", decimalNumberLength.ToString());
                // The allowed length is nine plus the decimal places: with a precision of 4,
                // maxLength is 13.
                this.txtQuantity.AddExtendAttribute("maxLength", (9 + decimalNumberLength).ToString());
                AjaxHelper.Register();
                InitControls();
                // The same inventory OQL filter is used for the drop-down list and for the
                // reference page.
                string where = STUtil.GetInventoryOQL();
                // inventoryID and quantity start empty, and the prefill branch below runs only
                // when inventoryID holds non-blank text.
                string inventoryID = "";
                string quantity = "";
                int level = 0;
                BOMDTO defaultBom = null;
                this.txtInventory.DropDownWhere = where;
                this.txtInventory.RefPage = "~/CommonPage/RefPage.aspx";
                this.txtInventory.RefDataSource = "RefInventoryDTO";
                object refInventory = this.GetGlobalResourceObject("ST", "RatioDispatch_Inventory");
                // Drop-down fields are set only when the resource entry exists; the grid is
                // reached through FindControl by its ID.
                if (refInventory != null)
                {
                    (this.FindControl("DropDownGrid1") as DropDownGrid).AllRefDropDownFields = "Shorthand,Specification";
                    this.txtInventory.RefDropDownFields = refInventory.ToString();
                }
                // With classified inventory the reference page shows the category tree and gets
                // the filter with a ": " prefix. For example, filter X becomes ": X". Otherwise
                // the plain filter is used.
                if (GetSystemOption.HasInventoryClassified())
                {
                    this.txtInventory.RefCategoryTreeVisible = true;
                    this.txtInventory.RefWhere = string.Format(": {0}", where);
                }
                else
                {
                    this.txtInventory.RefCategoryTreeVisible = false;
                    this.txtInventory.RefWhere = where;
                }
                var manager = new PrivilegeManager("AA1022");
                // When the manager reports no new privilege, adding inventory from the reference
                // box is turned off and its add button hidden; otherwise both are on.
                if (manager != null && !manager.HasNewPrivilege)
                {
                    this.txtInventory.AllowAdd = false;
                    this.txtInventory.RefAddButtonVisible = false;
                }
                else
                {
                    this.txtInventory.AllowAdd = true;
                    this.txtInventory.RefAddButtonVisible = true;
                }
                // Trim makes an ID of only spaces count as empty, so BOM and level are made
                // read-only.
                if (inventoryID != null && inventoryID.Trim().Length > 0)
                {
                    defaultBom = STUtil.GetDefaultBom(inventoryID);
                    // Prefill goes ahead only when a default BOM exists and its voucher state ID
                    // equals "189". Otherwise BOM and level are made read-only.
                    if (defaultBom != null && defaultBom.VoucherState != null && defaultBom.VoucherState.Id.ToUpper().ToString() == "189")
                    {
                        IList<EnumItem> lists = new List<EnumItem>();
                        // An enabled BOM fills txtBOM and gives one level entry per BOM depth. A
                        // disabled one clears the text and offers only level 1.
                        if (defaultBom.Disabled == false && defaultBom.VoucherState != null && defaultBom.VoucherState.Id.ToUpper().ToString() == "189")
                        {
                            txtBOM.Text = defaultBom.Version;
                            txtBOM.Value = defaultBom.ID.ToString();
                            txtBOM.Code = defaultBom.Code;

                            // Example: a depth of 3 yields items 1, 2 and 3, each with the same
                            // digit as code, name and ID. A depth of 0 or less leaves the list
                            // empty.
                            level = GetAAData.GetBomDepthWithoutPhantom(defaultBom.ID.ToString(), "True");
                            for (int i = 1; i <= level; ++i)
                            {
                                EnumItem item = new EnumItem();
                                item.Code = i.ToString();
                                item.Name = i.ToString();
                                item.Id = i.ToString();
                                lists.Add(item);
                            }
                        }
                        else
                        {
                            txtBOM.Text = string.Empty;
                            txtBOM.ReadOnly = true;
                            EnumItem item = new EnumItem();
                            item.Code = 1.ToString();
                            item.Name = 1.ToString();
                            item.Id = 1.ToString();
                            lists.Add(item);
                        }
                        // The list built in either branch becomes the level choices.
                        this.txtLevel.EnumItems = lists;


                        // The inventory is looked up by ID through the service factory. The unit
                        // shown is the inventory's own unit, so the code expects Unit to be
                        // non-null.
                        InventoryDTO inventoryDTO = (ServiceFactory.getService() as IInventoryService).FindById(inventoryID);
                        if (inventoryDTO != null)
                        {
                            this.txtInventory.Text = inventoryDTO.Name;
                            this.txtInventory.Value = inventoryDTO.ID.ToString();
                            this.txtInventory.Code = inventoryDTO.Code;
                            UnitDTO unit = inventoryDTO.Unit;
                            this.txtUnit.Text = unit.Name;
                            this.txtUnit.Value = unit.ID.ToString();
                            this.txtUnit.Code = unit.Code;
                        }
                        if (quantity != null && quantity.Trim().Length > 0)
                        {
                            this.txtQuantity.Value = Convert.ToDouble(quantity);
                        }
                        else
                        {
                            this.txtQuantity.Value = 1;
                        }
                        // These two lines run after both BOM branches, so level starts at 1 and
                        // txtBOM ends this branch editable.
                        this.txtLevel.Text = 1.ToString();
                        txtBOM.ReadOnly = false;
                    }
                    else
                    {
                        // A default BOM that is missing or in another voucher state locks BOM and
                        // level.
                        txtBOM.ReadOnly = true;
                        txtLevel.ReadOnly = true;
                    }
                }
                else
                {
                    txtBOM.ReadOnly = true;
                    txtLevel.ReadOnly = true;
                }
            }
            catch (Exception exception1)
            {
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exception1).Handle(this);
            }
        }

        private void InitControls()
        {
            // Each caption below is set only when its resource entry exists; otherwise the control
            // keeps its initializer text.
            this.txtInventory.AllowColumnSet = false;
            object title = this.GetGlobalResourceObject("ST", "ClientTip_Common_RatioDispatchTitle");
            if (title != null)
            {
                base.Title = title.ToString();
            }
            object lableInventory = this.GetGlobalResourceObject("ST", "ClientTip_Common_RatioDispatchInventory");
            if (lableInventory != null)
            {
                this.LabInventory.Text = lableInventory.ToString();
            }
            object lableVersion = this.GetGlobalResourceObject("ST", "ClientTip_Common_RatioDispatchVersion");
            if (lableVersion != null)
            {
                this.LabVersion.Text = lableVersion.ToString();
            }
            object lableUnit = this.GetGlobalResourceObject("ST", "ClientTip_Common_RatioDispatchUnit");
            if (lableUnit != null)
            {
                this.LabUnit.Text = lableUnit.ToString();
            }
            object lableQuantity = this.GetGlobalResourceObject("ST", "ClientTip_Common_RatioDispatchQuantity");
            if (lableQuantity != null)
            {
                this.LabQuantity.Text = lableQuantity.ToString();
            }
            object lableLevel = this.GetGlobalResourceObject("ST", "ClientTip_Common_RatioDispatchLevel");
            if (lableLevel != null)
            {
                this.LabLevel.Text = lableLevel.ToString();
            }
            // These two SCM lookups are not null-checked. A missing entry throws, and the catch in
            // Page_Load handles it.
            chkIsMerge.Text = GetGlobalResourceObject("SCM", "RatioDispatch_ChkIsMerge").ToString();
            chkIsSortByOri.Text = GetGlobalResourceObject("SCM", "RatioDispatch_ChkIsSortByOri").ToString();
            object buttonOKTip = this.GetGlobalResourceObject("ST", "ClientTip_Common_OK");
            if (buttonOKTip != null)
            {
                this.btnOK.Text = buttonOKTip.ToString();
                // The tooltip appends the keyboard shortcut to the button caption.
                this.btnOK.ToolTip = buttonOKTip.ToString() + "(Alt+O)";
            }
            object buttonCancelTip = this.GetGlobalResourceObject("ST", "ClientTip_Common_Cancel");
            if (buttonCancelTip != null)
            {
                this.btnCancel.Text = buttonCancelTip.ToString();
                this.btnCancel.ToolTip = buttonCancelTip.ToString() + "(Alt+C)";
            }
            // These are names of client functions that the reference boxes call, and they must
            // match functions in the page script.
            this.txtInventory.OnRefChanged = "inventoryChanged";
            this.txtBOM.OnRefChanged = "BOMChanged";
            this.txtBOM.OnRefCboClick = "BOMClick";
            this.txtBOM.OnComboClick = "ComboBOMClick";
            this.txtLevel.OnComboClick = "LevelClick";
            this.form1.Target = "_self";
            // Pressing Enter (key code 13) in any input runs btnOK_Click and returns its result,
            // so Enter confirms just like the OK button.
            this.txtInventory.Attributes.Add("onkeypress", "javascript:if(event.keyCode==13)return btnOK_Click();");
            this.txtBOM.Attributes.Add("onkeypress", "javascript:if(event.keyCode==13)return btnOK_Click();");
            this.txtLevel.Attributes.Add("onkeypress", "javascript:if(event.keyCode==13)return btnOK_Click();");
            this.txtQuantity.Attributes.Add("onkeypress", "javascript:if(event.keyCode==13)return btnOK_Click();");
            this.txtUnit.Attributes.Add("onkeypress", "javascript:if(event.keyCode==13)return btnOK_Click();");
        }

        /// <summary>
        /// SubmitDisabledControls is false, and Target is set again to "_self" in InitControls.
        /// </summary>
        private readonly HtmlForm form1=new HtmlForm
        {
            ID = "form1",
            Target = "_self",
            SubmitDisabledControls = false
        };
        /// <summary>
        /// DropDownGrid1 is linked to txtInventory through RefControlID, and txtInventory names it
        /// back as its DropDownPanelID.
        /// </summary>
        private readonly DropDownGrid DropDownGrid1=new DropDownGrid
        {
            ID = "DropDownGrid1",
            RefControlID = "txtInventory",
            AutoHover = false,
            AutoLoadData = true
        };
        /// <summary>
        /// Linked by RefControlID to txtBOM.
        /// </summary>
        private readonly DropDownGrid DropDownGrid2=new DropDownGrid
        {
            ID = "DropDownGrid2",
            RefControlID = "txtBOM",
            AutoHover = false,
            AutoLoadData = true
        };
        /// <summary>
        /// Linked by RefControlID to txtUnit, which names this grid as its panel.
        /// </summary>
        private readonly DropDownGrid DropDownGrid3=new DropDownGrid
        {
            ID = "DropDownGrid3",
            RefControlID = "txtUnit",
            AutoHover = false,
            AutoLoadData = true
        };
        /// <summary>
        /// Shared panel for txtBOM and txtLevel, positioned in Page_PreLoad.
        /// </summary>
        private readonly DropDownComboList DropDownComboList1 = new DropDownComboList
        {
            ID = "DropDownComboList1",
        };
        private readonly Label LabInventory=new Label
        {
            ID = "LabInventory",
            Text= "Label"
        };
        /// <summary>
        /// RefWhere starts empty and Page_Load replaces it with the inventory filter. The add and
        /// edit pages open inventory cards.
        /// </summary>
        private readonly RefComboBox txtInventory=new RefComboBox
        {
            ID = "txtInventory",
            AutoHover = false,
            AutoLoadData = true,
            DropDownPanelID = "DropDownGrid1",
            DropDownStyle = EnumDropDownStyle.DropDownList,
            RefObject = "InventoryDTO",
            RefDataSource = "RefInventoryDTO",
            RefBussCode = "AA1022",
            Width = new Unit("196px"),
            AllowEdit = true,
            ShowRefButton = true,
            AllowInput = true,
            ShowComboButton = false,
            RefEditPage = "BAPView/BaseInfoCard.aspx?sysId=aa&mId=aa1022&pId=baseInfoCardView&refObject=InventoryDTO&refDataSource=InventoryDTO",
            RefAddPage = "BAPView/BaseInfoCard.aspx?sysId=aa&mId=aa1022&pId=baseInfoCardView&Action=RefAdd&refObject=InventoryDTO&refDataSource=InventoryDTO",
            RefWhere = "",
        };
        private readonly Label LabVersion=new Label
        {
            ID = "LabVersion",
            Text= "Label"
        };
        /// <summary>
        /// Shows and selects only the BOM Version field. Page_Load may lock it as read-only.
        /// </summary>
        private readonly RefComboBox txtBOM=new RefComboBox
        {
            ID = "txtBOM",
            AutoHover = true,
            AutoLoadData = true,
            AllowAdd = false,
            RefAddButtonVisible = false,
            RefDropDownFields = "Version",
            AllowEdit = false,
            AllowInput = true,
            Width = new Unit("196px"),
            DropDownStyle = EnumDropDownStyle.DropDownList,
            DropDownPanelID = "DropDownComboList1",
            RefObject = "BOMDTO",
            RefDataSource = "RefBOMDTO",
            RefShowField = "Version",
            RefSelectFields = "Version"
        };
        private readonly Label LabUnit=new Label
        {
            ID = "LabUnit",
            Text= "Label"
        };
        /// <summary>
        /// Read-only; Page_Load fills it from the chosen inventory's unit.
        /// </summary>
        private readonly RefComboBox txtUnit=new RefComboBox
        {
            ID = "txtUnit",
            AllowEdit = false,
            ReadOnly = true,
            DropDownPanelID = "DropDownGrid3",
            DropDownStyle = EnumDropDownStyle.DropDownList,
            RefDataSource = "UnitDTO",
            RefObject = "UnitDTO",
            AutoHover = false,
            AutoLoadData = true,
            Width = new Unit("196px")
        };
        private readonly Label LabQuantity=new Label
        {
            ID = "LabQuantity",
            Text= "Label"
        };
        /// <summary>
        /// Precision, field type and max length are added in Page_Load from the quantity precision.
        /// </summary>
        private readonly NumTextBox txtQuantity=new NumTextBox
        {
            ID = "txtQuantity",
            Width = new Unit("196px")
        };
        private readonly Label LabLevel=new Label
        {
            ID = "LabLevel",
            Text= "Label"
        };
        /// <summary>
        /// The level choices come at run time through EnumItems, and AllowInput is false, so only
        /// listed levels can be chosen.
        /// </summary>
        private readonly RefComboBox txtLevel=new RefComboBox
        {
            ID = "txtLevel",
            DropDownPanelID = "DropDownComboList1",
            AllowEdit = false,
            DropDownStyle = EnumDropDownStyle.DropDownList,
            ReadOnly = false,
            AllowAdd = false,
            AllowInput = false,
            EnumName = "adfasdf",
            RefObject = "",
            Width = new Unit("196px"),
            AutoHover = false
        };
        /// <summary>
        /// Merging starts checked and sorting by the source order starts unchecked.
        /// </summary>
        private readonly CheckBox chkIsMerge=new CheckBox
        {
            ID = "chkIsMerge",
            Checked = true
        };
        private readonly CheckBox chkIsSortByOri=new CheckBox
        {
            ID = "chkIsSortByOri",
            Checked = false
        };
        /// <summary>
        /// Each button runs its client handler and then returns false, so clicking never posts the
        /// form back.
        /// </summary>
        private readonly Button btnOK=new Button
        {
            ID = "btnOK",
            OnClientClick = "btnOK_Click();return false;",
            Width= new Unit("60px")
        };
        private readonly Button btnCancel=new Button
        {
            ID = "btnCancel",
            OnClientClick = "btnCancel_Click();return false;",
            Width= new Unit("60px")
        };
    }
}
