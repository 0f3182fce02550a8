/*
 * Builds a dialog page for choosing an inventory item, one of its BOMs, a quantity, a spread level
 * and the merge and sort options. The controls are created as fields and added to the page in
 * Page_PreLoad. Page_Load then sets their texts, reference filters, quantity precision and add
 * permission. The buttons and reference boxes call client-side functions by name. Those scripts
 * reach back through the Ajax methods at the end, which check whether an item has BOMs, load its
 * default BOM, or load a chosen BOM, each with its spread depth computed on the server.
 */
using System;
using System.Collections;
using System.Web;
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Exceptions;
using Ufida.T.EAP.KeySpace;
using Ufida.T.EAP.Localization;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Resource;
using Ufida.T.EAP.TopObject;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.WebControls;
using Ufida.T.SCM.Base;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.UIP.Util;

namespace Lanmeria.EAP.RWS.UIP.PU.PurchaseOrder
{
    /// <summary>
    /// Client script calls the [AjaxMethod] members under this namespace name, once Page_Load has
    /// registered the type with RegisterTypeForAjax.
    /// </summary>
    [AjaxNamespace("Purchase_SelectMatchPurchase")]
    public class SelectMatchPurchase : PageAspx
    {
        /// <summary>
        /// 选择存货下拉
        /// </summary>
        private readonly DropDownGrid DropdownGridInventory = new DropDownGrid
        {
            ID = "DropdownGridInventory",
            ShowAddButton = false,
            ShowEditButton = false,
        };
        /// <summary>
        /// 选择BOM下拉
        /// </summary>
        private readonly DropDownGrid DropdownGridBOM = new DropDownGrid
        {
            ID = "DropdownGridBOM",
            ShowAddButton = false,
            ShowEditButton = false,
        };
        /// <summary>
        /// 选择展开阶次下拉
        /// </summary>
        private readonly DropDownComboList ddcListSpreadLevel = new DropDownComboList
        {
            ID = "ddcListSpreadLevel",
            ShowAddButton = false,
            ShowEditButton = false,
            ShowFindButton = false,
            Height = new Unit("192px"),
            Width = new Unit("1px")
        };

        /// <summary>
        /// 选择存货标签
        /// </summary>
        private readonly Label lblInventory = new Label()
        {
            ID = "lblInventory",
            Height = new Unit("20px")
        }; 
        /// <summary>
        /// 选择存货参照
        /// </summary>
        private readonly RefComboBox combRefInventory = new RefComboBox 
        {   
            ID = "combRefInventory",
            Height = new Unit("20px"),
            RefObject = "RefInventoryDTO", 
            Width = new Unit("196px"),
            DropDownPanelID = "DropdownGridInventory",
            DropDownStyle = EnumDropDownStyle.Combination,
            AutoLoadData = true,
            ShowComboButton = false,
            RefPage = "~/CommonPage/RefPage.aspx",
            AllowEdit = true,
            ShowRefButton = true,
            OnRefChanged = "onInventoryRefChanged"
        }; 
        /// <summary>
        /// 选择BOM标签
        /// </summary>
        private readonly Label lblSelectBom = new Label() 
        {
            ID = "lblSelectBom",
            Height = new Unit("20px")
        }; 
        /// <summary>
        /// 选择BOM参照
        /// </summary>
        private readonly RefComboBox combRefSelectBOM = new RefComboBox
        {
            ID = "combRefSelectBOM",
            Height = new Unit("20px"),
            RefObject = "BOMDTO",
            Width = new Unit("196px"),
            DropDownPanelID = "ddcListSpreadLevel",
            DropDownStyle = EnumDropDownStyle.ListItemWrap,
            AutoLoadData = true,
            ShowComboButton = false,
            AllowEdit = true,
            RefPage = "~/CommonPage/RefPage.aspx",
            ShowRefButton = true,
            OnRefChanged = "onSelectBOMRefChanged", 
            AllowAdd = false,
            RefShowField ="Version"
        }; 
        /// <summary>
        /// 单位
        /// </summary>
        private readonly Label lblUnit = new Label()
        {
            ID = "lblUnit",
            Height = new Unit("20px")
        };
        /// <summary>
        /// 存货数量标签
        /// </summary>
        private readonly Label lblInventoryNum = new Label() 
        {
            ID = "lblInventoryNum",
            Height = new Unit("20px")
        }; 
        /// <summary>
        /// 存货数量
        /// </summary>
        private readonly NumTextBox txtInventoryNum = new NumTextBox 
        {
            ID = "txtInventoryNum",
            Width = new Unit("196px"),
            Height = new Unit("20px"),
            Number = 1
        };
        /// <summary>
        /// 展开阶次标签
        /// </summary>
        private readonly Label lblSpreadLevel = new Label() 
        {
            ID = "lblSpreadLevel",
            Height = new Unit("20px")
        };
        /// <summary>
        /// 展开阶次参照
        /// </summary>
        private readonly RefComboBox combSpreadLevel = new RefComboBox
        {
            ID = "combSpreadLevel",
            DropDownPanelID = "ddcListSpreadLevel",
            Width = new Unit("196px"),
            Height = new Unit("20px"),
            EnumName = "combSpreadLevelEnum",
            AllowEdit = true,
            AllowAdd = false
        };
        /// <summary>
        /// 相同存货合并
        /// </summary>
        private readonly CheckBox chkIsMerge = new CheckBox
        {
            ID = "chkIsMerge",
            Checked = true
        };
        /// <summary>
        /// 合并前明细按原表排序
        /// </summary>
        private readonly CheckBox chkIsSortByOri = new CheckBox
        {
            ID = "chkIsSortByOri"
        };
        /// <summary>
        /// 确定
        /// </summary>
        private readonly Button btnOk = new Button 
        {
            ID = "btnOk",
            AccessKey = "O",
            OnClientClick = "btnOK_Click();return false;",
            CssClass = "btn_normal big"
        };  
        /// <summary>
        /// 取消 
        /// </summary>
        private readonly Button btnCancel = new Button 
        {
            ID = "btnCancel",
            AccessKey = "C",
            OnClientClick = "btnCancel_Click();return false;",
            CssClass = "btn_normal big"
        };

        /// <summary>
        /// 单据类型
        /// </summary>
        public string VoucherCode;

        /// <summary>
        /// Adds every field control to the page before Page_Load runs, so the texts, filters and
        /// attributes set there apply to controls already in the page.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(DropdownGridInventory);
            AddControls(DropdownGridBOM);
            AddControls(ddcListSpreadLevel);

            AddControls(lblInventory);
            AddControls(combRefInventory);

            AddControls(lblSelectBom);
            AddControls(combRefSelectBOM);
            AddControls(lblUnit);

            AddControls(lblInventoryNum);
            // The decimal field type is set as an HTML attribute before the box is added, so the
            // client treats the quantity as a decimal; Page_Load adds the precision and maxLength
            // attributes later.
            txtInventoryNum.Attributes["fieldtype"] = "Decimal";
            AddControls(txtInventoryNum);

            AddControls(lblSpreadLevel);
            AddControls(combSpreadLevel);
            AddControls(chkIsMerge);
            AddControls(chkIsSortByOri);

            AddControls(btnOk);
            AddControls(btnCancel);
        }

        /// <summary>
        /// Only defers to the base class; keep the base call if logic is added here.
        /// </summary>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }

        /// <summary>
        /// 加载页面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Any exception in this block is swallowed, so the remaining steps are skipped and the
            // page renders with whatever was already set, such as labels without text or the add
            // button still allowed.
            try
            {

                (new Ufida.T.SM.UIP.Base.BasePage()).RegCtlCss(this);

                // Registers both types so client script can call the AjaxMethods of GetAAData and
                // of this page.
                Utility_RWS.RegisterTypeForAjax(typeof(GetAAData));
                Utility_RWS.RegisterTypeForAjax(typeof(SelectMatchPurchase));

                // Focus, the no-cache header and VoucherCode are handled on the first request
                // only. A new page instance is built for each request and VoucherCode is a plain
                // field, so on a postback it stays null and the general merge label is chosen.
                if (!Page.IsPostBack)
                {
                    setFocus(btnOk);
                    Response.Cache.SetCacheability(HttpCacheability.NoCache);

                    VoucherCode = Request.QueryString["VoucherCode"];
                }

                // InitPageCurtureRes reads VoucherCode, so it must run after the query string has
                // been read.
                InitPageCurtureRes();
                InitPageControl();
                int integerMaxlength = 9;
                // Quantity precision is read from the UA account settings and sets both the
                // allowed decimals and the input length. For example, a precision of 4 gives
                // maxLength 9 + 4 = 13.
                var quantityPrecision = Convert.ToInt32(((AccInformationDTO)(ServiceFactory.getService() as AccountInfo).GetAccountInfo("UA", "QuantityPrecision")).Value);
                int maxlength = integerMaxlength + quantityPrecision;
                txtInventoryNum.Attributes.Add("precision", quantityPrecision.ToString());
                txtInventoryNum.Attributes.Add("maxLength", maxlength.ToString());
                // If the current user is not a UserInfo, this throws and the outer catch ends the
                // method before the permission check.
                var userid = (TPContext.Current.User as UserInfo).UserID.ToString();

                IOperationAuthService service = ServiceFactory.getService() as IOperationAuthService;
                bool AddAuthority = false;
                // With an empty user id no check is made, so AddAuthority stays false and adding
                // from the inventory reference is turned off.
                if (!string.IsNullOrEmpty(userid))
                {
                    AddAuthority = service.IsHasAuth(userid, "AA102201", "Add");
                }
                if (!AddAuthority)
                {
                    combRefInventory.AllowAdd = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        /// <param name="ctl">控件</param>
        public void setFocus(Control ctl)
        {
            // Runs only when the control belongs to a page. The script is keyed by the control's
            // type and "setfocus", and a second registration with the same type and key is ignored
            // by RegisterStartupScript.
            if (ctl.Page != null)
            {
                string _script = @"document.getElementById('{0}').focus();";
                ctl.Page.ClientScript.RegisterStartupScript(ctl.GetType(), "setfocus",
                    string.Format(_script, ctl.ClientID), true);
            }
        }

        /// <summary>
        /// 初始化页面资源 资源ID
        /// </summary>
        private void InitPageCurtureRes()
        {
            // Each text comes from a global resource; a missing entry makes ToString throw, and
            // Page_Load's catch then leaves the later texts unset.
            lblInventory.Text = GetGlobalResourceObject("PU", "MatchPurchase_Lbl_Inventory").ToString() ;
            lblSelectBom.Text = GetGlobalResourceObject("PU", "MatchPurchase_Lbl_SelectBom").ToString() ;
            lblInventoryNum.Text = GetGlobalResourceObject("PU", "MatchPurchase_Lbl_InventoryNum").ToString() ;
            lblSpreadLevel.Text = GetGlobalResourceObject("PU", "MatchPurchase_Lbl_SpreadLevel").ToString() ;
            lblUnit.Text = GetGlobalResourceObject("PU", "MatchPurchase_Lbl_Unit").ToString();
            Title = GetGlobalResourceObject("PU", "MatchPurchase_Title").ToString() ;

            btnOk.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_OK").ToString() ;
            btnCancel.Text = GetGlobalResourceObject("UA", "UA_Common_ClientTip_Cancel").ToString() ;

            btnOk.ToolTip = btnOk.Text + "(Alt+O)";
            btnCancel.ToolTip = btnCancel.Text + "(Alt+C)";
            // Voucher code PU01 gets the requisition wording for the merge checkbox; every other
            // code, including null on postback, gets the general wording.
            if (VoucherCode == "PU01")  //采购计划单
            {
                chkIsMerge.Text = GetGlobalResourceObject("PU", "MatchPurchase_Chk_IsMergeForRequisition").ToString();
            }
            else
            {
                chkIsMerge.Text = GetGlobalResourceObject("PU", "MatchPurchase_Chk_IsMerge").ToString();
            }
            chkIsSortByOri.Text = GetGlobalResourceObject("SCM", "RatioDispatch_ChkIsSortByOri").ToString();
        }
        /// <summary>
        /// 初始化页面控件
        /// </summary>
        private void InitPageControl()
        {

            //存货DropdownGrid
            combRefInventory.RefDataSource = "RefInventoryDTO";
            // This replaces the RefObject given in the field initializer, while RefDataSource now
            // holds that earlier name.
            combRefInventory.RefObject = "InventoryDTO";
            combRefInventory.RefAddPage = "~/BAPView/BaseInfoCard.aspx?sysId=aa&mId=aa1022&pId=baseInfoCardView";
            combRefInventory.RefEditPage = "~/BAPView/BaseInfoCard.aspx?sysId=aa&mId=aa1022&pId=baseInfoCardView";

            //这边的注释请勿删除
            //存货参照--只显示启用，并且单位比例选中的主计量单位的记录和单位成组的记录
            var authresult = SCMAuth.GetRowAuthInventoryForBom();
            // The row-authority clause from SCMAuth comes first and is followed by conditions that
            // keep only enabled, non-phantom items. The dropdown gets this text as is.
            var dropDownWhere = " and InventoryDTO.disabled=0 AND InventoryDTO.IsPhantom = 0";  //不是虚拟件
            combRefInventory.DropDownWhere = authresult + dropDownWhere;

            // The reference window gets the same conditions with a leading colon.
            combRefInventory.RefWhere = ":" + authresult + dropDownWhere;
            // The reference window also requires that the item's unit-price entries use a main
            // unit or that the item has a single unit; the dropdown does not get this condition.
            combRefInventory.RefWhere += "and ((InventoryDTO.InvUnitPriceDTOs.Unit.isMainUnit=1) or (InventoryDTO.isSingleUnit=1))";

            combRefInventory.AllowColumnSet = false;
            combRefInventory.AllowEditColumn = false;
            combRefInventory.AllowFilterSet = false;

            //BOMDropdownGrid            
            combRefSelectBOM.DropDownWhere = " BOMDTO.disabled=0 and BOMDTO.voucherstate ='189'";
            combRefSelectBOM.RefWhere = ":BOMDTO.disabled=0 and BOMDTO.voucherstate ='189'";
            combRefSelectBOM.RefDataSource = "refBomDtoByMatch";

            // Clears any value-change handler on the quantity box.
            txtInventoryNum.OnValueChange = null;
        }
        /// <summary>
        /// 判断所选存货是否存在BOM
        /// </summary>
        /// <param name="InventoryId"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsExistBomOfInventory(string InventoryId)
        {
           // The item id is placed inside a quoted filter literal, and single quotes are doubled
           // so the value stays inside it; for example O'1 becomes 'O''1', and null becomes an
           // empty literal. The first element of the FindList result is read as the BOM list.
           var bomList = ((IBOMService)ServiceFactory.getService()).FindList(" BOMDTO.idinventory='" + (InventoryId ?? string.Empty).Replace("'", "''") + "'")[0] as ArrayList;
            // A null or empty list means the item has no BOM.
            if (bomList == null || bomList.Count == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 查询当前BOM的展开阶次
        /// </summary>
        /// <param name="BOMId"></param>
        /// <returns></returns>
        public int GetBomDepth(string BOMId)
        {
            // This method has no AjaxMethod attribute, so client script cannot call it. It loads
            // the BOM without the authority check and returns the spread depth computed without
            // phantom parts.
            var service = ((IBOMService)ServiceFactory.getService());
            var bomDTO = service.FindByIdNoAuth(BOMId);
            return service.GetBomDepthWithoutPhantom(bomDTO, true);
        }

        /// <summary>
        /// ajax子取得单据方法
        /// </summary>
        /// <param name="BOMId">ID</param>
        [AjaxMethod]
        public BOMDTO GetBomChangedData(object BOMId)
        {
            // A null BOMId throws on ToString, and the exception goes back to the Ajax caller.
            var service = ((IBOMService)ServiceFactory.getService());
           var  phantomBomdto = service.FindByIdNoAuth(BOMId.ToString());
            // The depth is stored on the returned DTO, so the client receives it together with the
            // BOM.
            phantomBomdto.BomDepth = service.GetBomDepthWithoutPhantom(phantomBomdto, true);
            return phantomBomdto;
        }

        /// <summary>
        /// Returns the default BOM for an item, or null when the item has none.
        /// </summary>
        [AjaxMethod]
        public BOMDTO GetDefalutBOM(object InventoryID)
        {
            // A null id becomes an empty string instead of throwing.
            string strInventoryId = string.Empty;
            if (InventoryID != null)
            {
                strInventoryId = InventoryID.ToString();
            }
            var bomService = ((IBOMService)ServiceFactory.getService());
           // Only Id, Code, Name and Version are loaded, for default, enabled BOMs of this item
           // whose voucherstate is '189'. Quotes in the id are doubled, as in
           // IsExistBomOfInventory.
           var  bomlist = bomService.FindList("Id,Code,Name,Version", " BOMDTO.isDefaultBom=1 and BOMDTO.voucherstate ='189' and BOMDTO.disabled=0 and BOMDTO.idInventory='" + strInventoryId.Replace("'", "''") + "'");
            if (bomlist.Count > 0)
            {
                // If several BOMs match, the first one returned is used.
                BOMDTO bom = (BOMDTO)bomlist[0];
                bom.BomDepth = bomService.GetBomDepthWithoutPhantom(bom, true);
                // The original object is passed on rather than the string, and the loaded
                // inventory is attached so the client gets the item and the BOM in one call.
                bom.Inventory = GetAAData.GetInventoryDTO(InventoryID);
                return bom;
            }
            return null;
        }
    }
}
