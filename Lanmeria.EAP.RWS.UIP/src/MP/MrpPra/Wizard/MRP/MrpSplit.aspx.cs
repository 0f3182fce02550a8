/*
 * Serves the split-line dialog for one MRP detail row. Page_Load registers the page's AjaxMethod
 * members for client calls, sends the decimal precision to the browser and calls InitCard.
 * InitCard loads the MipSplitVoucher template into WebVoucher1 through a VoucherHelper kept in the
 * vh field, and fetches the split DTO for the detailID query value. It then shows, hides or locks
 * grid columns and header labels based on the inventory's unit, batch and free-item settings. It
 * also fills hidden fields with flags and rights for client script, and narrows the BOM reference
 * to BOMs that match the inventory and its free items. The Ajax methods later answer client
 * lookups for BOM, person, partner and produce type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System.Collections;
using Ufida.T.EAP.WebController;
using System.Data.SqlClient;
using Ufida.T.EAP.DataMapping;
using Ufida.T.EAP.OqlExt;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.MP.Interface;
using Ufida.T.MP.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.Util;
using System.Text;
using System.Data;
using Ufida.T.BAP.Common;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.Util;
using System.Collections.Generic;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.SystemObject;
using Ufida.T.BAP.Common;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.DataMapping;
using Ufida.T.EAP.OqlExt;
using Ufida.T.EAP.OqlExt.Web;
using Ufida.T.EAP.XmlConfig;
using Ufida.T.EAP.Domains.Schemes;
using Ufida.T.EAP.WebControls.ColDesign;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.Service.VoucherCheckZZP;
using Ufida.T.EAP.DataMapping.SqlOql;
using Ufida.T.TUFO.FormReport.DTO;
using Ufida.T.EAP.MessageDefine;
using Ufida.T.SCM.Base;
using Ufida.T.SM.Helper;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;
using ICSharpCode.SharpZipLib.GZip;
using Ufida.T.UI.ClassResources;
using Ufida.T.FI.Base;
using AjaxPro;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MRP
{
    /// <summary>
    /// 拆行窗口
    /// </summary>
    [AjaxNamespace("MrpSplitHelper")]
    public class MrpSplit : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        #region 控件定义
        /// <summary>
        /// form1 is also the container that InitCard hands to HelpControl.PutContainer.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm form1 = new Lanmeria.EAP.TSystem.Web.UI.HtmlControls.HtmlForm() { ID = "form1" };
        /// <summary>
        /// The client handlers named here (hidePanel after load, onWebVoucherBodyValueChange on
        /// body edits) must exist in the page script, or those events call nothing.
        /// </summary>
        private readonly WebVoucher WebVoucher1 = new WebVoucher() { AfterLoadVoucherClientEvent = "hidePanel", ID = "WebVoucher1", SkipHeight = 20, OnBodyValueChange = "onWebVoucherBodyValueChange", LabelAlignment = WebVoucher.EnumAlignment.Left };
        /// <summary>
        /// These hidden fields carry values that InitCard computes, mostly as "true"/"false"
        /// strings, so client script can read them without calling back to the server.
        /// </summary>
        private readonly HiddenField isBatch = new HiddenField { ID = "isBatch" };
        private readonly HiddenField isSingleUnit = new HiddenField { ID = "isSingleUnit" };
        private readonly HiddenField idInventory = new HiddenField { ID = "idInventory" };
        private readonly HiddenField isFix = new HiddenField { ID = "isFix" };
        private readonly HiddenField hasOutSourceAddAuth = new HiddenField { ID = "hasOutSourceAddAuth" };
        private readonly HiddenField hasManufactureAddAuth = new HiddenField { ID = "hasManufactureAddAuth" };
        private readonly HiddenField isMadeSelf = new HiddenField { ID = "isMadeSelf" };
        private readonly HiddenField isMadeRequest = new HiddenField { ID = "isMadeRequest" };
        private readonly HiddenField logindate = new HiddenField { ID = "logindate" };
        /// <summary>
        /// The click handler runs btnOK_Click and then returns false, which stops the browser from
        /// submitting the form, so the button never causes a postback.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnOK = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnOK",
            OnClientClick = "btnOK_Click();return false;",
            ToolTip = "(Alt+O)",
        };

        /// <summary>
        /// Cancel works the same way as OK: btnCancel_Click runs in the browser and the return
        /// false suppresses the submit.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnCancel = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button
        {
            ID = "btnCancel",
            OnClientClick = "btnCancel_Click();return false;",
            ToolTip = "(Alt+C)",
        };
        #endregion

        #region 页面生命周期
        protected override void Page_PreLoad()
        {
            // All controls are attached here, before Page_Load. InitCard and the hidden-field
            // assignments expect them to exist already.
            this.AddControls(form1);
            this.AddControls(WebVoucher1);
            this.AddControls(isBatch);
            this.AddControls(isSingleUnit);
            this.AddControls(idInventory);
            this.AddControls(isFix);
            this.AddControls(hasOutSourceAddAuth);
            this.AddControls(hasManufactureAddAuth);
            this.AddControls(isMadeSelf);
            this.AddControls(isMadeRequest);
            this.AddControls(logindate);

            // Both buttons get the same fixed 60px width.
            btnOK.AddStyle("width: 60px");
            this.AddControls(btnOK);
            btnCancel.AddStyle("width: 60px");
            this.AddControls(btnCancel);
        }

        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion
        /// <summary>
        /// 初始化页面控件
        /// Ajax方式约束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Registration happens outside the try block, so a failure here is not passed to the
            // exception handler below. It exposes the AjaxMethod members under the namespace
            // MrpSplitHelper.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MrpSplit));

            try
            {
                //客户端精度注册，用于数量、换算率的计算
                int quantityPrecision = Ufida.T.BAP.Base.BusinessContext.Current.AccountInfo.QuantityPrecision;
                int pricePrecision = Ufida.T.BAP.Base.BusinessContext.Current.AccountInfo.PricePrecision;
                int exchangeRatePrecision = Ufida.T.BAP.Base.BusinessContext.Current.AccountInfo.ExchangeRatePrecision;
                // With quantity precision 2 and exchange-rate precision 6 this produces
                // window['$T.ClientContext']={'QuantityDecimalDigits':2,'ExchangeRateDecimalDigits':6};
                // which client script uses to round quantities and rates.
                string s = "window['$T.ClientContext']={'QuantityDecimalDigits':" + Convert.ToString(quantityPrecision) + ",'ExchangeRateDecimalDigits':" + Convert.ToString(exchangeRatePrecision) + "};";
                // The final true argument wraps the text in script tags. The "__controller" key
                // means a second registration with that key on the same page type is ignored.
                Page.ClientScript.RegisterStartupScript(Page.GetType(), "__controller", s, true);
                //防止页面缓存
                Response.Expires = 0;
                Response.Cache.SetNoStore();
                Response.AppendHeader("Pragma", "no-cache");

                //注册精度
                Ufida.T.UIP.SystemManager.RegisterDecimalDigit(Page);
                // InitCard runs inside the try, so its failures go to the page's exception
                // handler. Examples are a non-numeric free-item status or a missing resource
                // string.
                InitCard();
            }
            catch (Exception ex)
            {
                // The factory picks a handler based on the exception, and that handler reports the
                // error on this page.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
            }
        }

        /// <summary>
        /// vh is assigned only in InitCard. SetFreeItemValue, SetControlVisible,
        /// SetTableColumnVisible and SetTableColumnReadOnly all dereference it, so they can only
        /// run after it is created.
        /// </summary>
        private VoucherHelper vh;
        //初始化界面
        protected void InitCard()
        {
            WebVoucher1.ShowTitle = false;
            //构造单据信息
            VoucherInfo voucherInfo = VoucherHelper.getVoucherInfo("MipSplitVoucher", string.Empty);

            // The helper binds WebVoucher1 to the MipSplitDTO type, so the later SetDTO call maps
            // the DTO's fields onto the voucher's controls and grid.
            vh = new VoucherHelper(WebVoucher1, typeof(MipSplitDTO));
            //权限设置
            voucherInfo.Tables[0].AllowAdd = false;
            // Of the row-creating options, only copy-new stays enabled, because add and insert are
            // both turned off; delete remains allowed.
            voucherInfo.Tables[0].AllowCopyNew = true;
            voucherInfo.Tables[0].AllowDelete = true;
            voucherInfo.Tables[0].AllowInsert = false;
            //设置表格属性
            voucherInfo.Tables[0].EmptyRowCount = 6;
            voucherInfo.Tables[0].EnableSeparate = false;
            // These handler names are attached to the first grid table and must match functions in
            // the page script.
            voucherInfo.Tables[0].OnEnterRow = "OnRowEnterHandler";
            voucherInfo.Tables[0].SetFieldValue("OnRefChanged", "OnGridRefChangedHandler");
            voucherInfo.Tables[0].OnRefCboClick = "OnBodyRefCboClickHandler";
            voucherInfo.Tables[0].SetFieldValue("OnRefClicked", "OnGridRefClickHandler");
            voucherInfo.Tables[0].SetFieldValue("OnRefClick", "OnGridRefClickHandler");
            voucherInfo.Tables[0].SetFieldValue("OnCellValueChanged", "OnGridValueChangeHandler");

            // pm is used only later, to decide whether the BOM reference may offer an add button.
            PrivilegeManager pm = new PrivilegeManager();

            //装载单据模板
            vh.LoadVoucher(voucherInfo);
            //帮助中心
            HelpControl.PutContainer(form1, Request.Url.ToString());
            // The edit state is set once the template is loaded, and set again on the WebVoucher
            // at the end, after the reference loading.
            vh.EditState = EnumEditState.VsNew;
            // A missing resource key makes GetGlobalResourceObject return null, and ToString then
            // throws; Page_Load's catch handles that.
            btnOK.Text = GetGlobalResourceObject("UA", "btnOK").ToString();
            btnCancel.Text = GetGlobalResourceObject("UA", "btnCancel").ToString();

            Title = GetGlobalResourceObject("MP", "MP_MIP_BtnSplitLine").ToString();
            // detailID is passed to the service exactly as it appears in the query string,
            // including null when the key is absent.
            string detailID = Request.QueryString["detailID"];
            MipSplitDTO retDto = MipVoucherService.GetSplitDTO(detailID);
            // Column and flag adjustments happen only when the DTO has split details. With none,
            // the template's column settings stay and isSingleUnit, isFix and isBatch are left
            // unset.
            if (retDto.MipSplitDetails.Count > 0)
            {
                // A single-unit inventory hides the secondary unit, exchange rate and secondary
                // quantity in both the grid and the header, and locks the rate and quantity
                // columns.
                if (retDto.Inventory.IsSingleUnit)
                {
                    SetTableColumnReadOnly("UnitExchangeRate", true);
                    SetTableColumnReadOnly("Quantity2", true);
                    SetTableColumnVisible("Unit2", false);
                    SetTableColumnVisible("UnitExchangeRate", false);
                    SetTableColumnVisible("Quantity2", false);
                    SetControlVisible("Unit2", false);
                    SetControlVisible("Quantity2", false);
                    isSingleUnit.Value = "true";
                }
                else
                {
                    isSingleUnit.Value = "false";
                    // Code "01" locks the exchange rate, leaves Quantity2 editable and sets isFix
                    // to "true". Code "00" makes both editable and sets isFix to "false". Any
                    // other code leaves both columns and isFix untouched.
                    if (retDto.Unit.ChangeType1.Code == "01")
                    {
                        SetTableColumnReadOnly("UnitExchangeRate", true);
                        SetTableColumnReadOnly("Quantity2", false);
                        isFix.Value = "true";
                    }
                    else if (retDto.Unit.ChangeType1.Code == "00")
                    {
                        SetTableColumnReadOnly("UnitExchangeRate", false);
                        SetTableColumnReadOnly("Quantity2", false);
                        isFix.Value = "false";
                    }
                    // These visibility settings run after either unit-code branch, so the
                    // secondary unit columns and labels are shown whenever the inventory is not
                    // single-unit.
                    SetTableColumnVisible("Unit2", true);
                    SetTableColumnVisible("UnitExchangeRate", true);
                    SetTableColumnVisible("Quantity2", true);
                    SetControlVisible("Unit2", true);
                    SetControlVisible("Quantity2", true);
                }
                // The Batch column is visible and editable only when the inventory uses batches;
                // otherwise it is both hidden and read-only.
                if (retDto.Inventory.IsBatch)
                {
                    SetTableColumnVisible("Batch", true);
                    SetTableColumnReadOnly("Batch", false);
                    isBatch.Value = "true";
                }
                else
                {
                    SetTableColumnVisible("Batch", false);
                    SetTableColumnReadOnly("Batch", true);
                    isBatch.Value = "false";
                }
            }

            // The Add rights for OM05 and MP05 are sent to the client as "true"/"false" strings.
            hasOutSourceAddAuth.Value = SCMAuth.HaveFucAuth("OM05", "Add") ? "true" : "false";
            hasManufactureAddAuth.Value = SCMAuth.HaveFucAuth("MP05", "Add") ? "true" : "false";

            // The user's login date is formatted with TPDateTime so client script can parse it.
            logindate.Value = Ufida.T.EAP.DataStruct.TPDateTime.ToString(Ufida.T.BAP.Base.BusinessContext.Current.UserInfo.LoginDate);
            //根据物料关联取得自制、外协、委外标志
            isMadeSelf.Value = retDto.Inventory.IsMadeSelf.ToString().ToLower();
            isMadeRequest.Value = retDto.Inventory.IsMadeRequest.ToString().ToLower();
            idInventory.Value = retDto.Inventory.ID.ToString();
            // SetDTO runs before SetFreeItemValue, so the free-item text written by that method is
            // the last value set on those combos.
            vh.SetDTO(retDto);

            SetFreeItemValue(retDto);

            //--------存货自由项使用情况
            for (int i = 0; i < 10; i++)
            {
                // The inventory's Userfreeitem0 to Userfreeitem9 must hold a number. For example,
                // a status of 0 on Userfreeitem3 hides both the freeItem3 label and column, and
                // any other number shows them. A null value throws NullReferenceException and a
                // non-numeric one throws FormatException.
                int nStatus = int.Parse(retDto.Inventory.GetDynamicFieldValue("Userfreeitem" + i.ToString()).ToString());
                SetControlVisible("freeItem" + i.ToString(), nStatus == 0 ? false : true);
                //同时也需要设置表格栏位的显示与隐藏。
                SetTableColumnVisible("freeItem" + i.ToString(), nStatus == 0 ? false : true);
            }

            //处理BOM参照
            //获得表体BOM栏目
            Ufida.T.EAP.SystemObject.TableColumnInfo column = voucherInfo.Tables[0].FindColumn("Bom");
            // FindColumn returns null when the template has no Bom column; in that case no filter
            // or add-page settings are applied.
            if (column != null)
            {
                column.SetFieldValue("RefAddPageWidth", "1020px");
                column.SetFieldValue("RefAddPageHeight", "650px");

                // The add page and its 1020x650 size are what the BOM reference opens when the
                // user adds a new BOM from the grid.
                column.SetFieldValue("RefAddPage", "BAPView/VoucherTree.aspx?sysId=aa&mId=aa1041&pId=voucherTreeView");
                // 根据物料以及存货自由项过滤 BOM 参照
                string strWhere =
                    @"BomDTO.idInventory='" + retDto.Inventory.ID?.ToString() + @"' AND BomDTO.disabled=0 AND BomDTO.voucherstate='189'";
                // For example, if freeitem0 is "Red", this loop appends " AND
                // (BomDTO.freeitem0='Red' OR ISNULL(BomDTO.freeitem0,'')='')". That keeps BOMs
                // that match the value and BOMs that leave the item blank.
                for (int i = 0; i < 10; i++)
                {
                    string FieldName = "freeitem" + i.ToString();
                    object ValueObj = retDto.GetDynamicFieldValue(FieldName);
                    // Empty free-item values on the DTO add no condition, so those items do not
                    // restrict the BOM list.
                    if (!SCMSystem.IsNullOrEmpty(ValueObj))
                    {
                        // Single quotes in the value are doubled, so O'Neil appears in the clause
                        // as 'O''Neil'.
                        strWhere = strWhere + @" AND (BomDTO." + FieldName + "='" + ValueObj.ToString().Replace("'", "''") +
                                   @"' OR ISNULL(BomDTO." + FieldName + ",'')='')";
                    }
                }
                // The same clause filters both the dropdown list and the full reference window, so
                // the two show the same BOMs.
                column.DropDownWhere = strWhere;
                column.RefWhere = strWhere;

                // Without the AA1041 Add right, the BOM reference offers neither adding nor an add
                // button.
                if (!pm.HasPrivilegeByOperation("AA1041", "Add"))
                {
                    column.SetFieldValue("AllowAdd", false);
                    column.SetFieldValue("RefAddButtonVisible", false);
                }
            }
            // 取得表体成员参照隐藏SQL、取值SQL
            new RefLoader().LoadVoucherGridRef(voucherInfo.Tables[0]);
            vh.WebVoucher.EditState = EnumEditState.VsNew;
        }

        /// <summary>
        /// The service is resolved again on every access. The as cast yields null if the factory's
        /// result does not implement IMipVoucherService.
        /// </summary>
        private Ufida.T.MP.Interface.IMipVoucherService MipVoucherService
        {
            get { return Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.MP.Interface.IMipVoucherService; }
        }

        private void SetFreeItemValue(MipSplitDTO retDto)
        {
            //--------存货自由项使用情况
            for (int i = 0; i < 10; i++)
            {
                // The field names here are lowercase, freeitem0 to freeitem9, and are used both as
                // control ids and as DTO field names.
                string filedName = "freeitem" + i.ToString();
                // A control that is missing is skipped. A control with this id that is not a
                // RefComboBox makes the direct cast throw InvalidCastException.
                RefComboBox control = (RefComboBox)vh.WebVoucher.FindControl(filedName);
                //如果是存货自由项存在，则
                if (control != null)
                {
                    // The as cast yields null for a value that is not a string. Value copies Text,
                    // so the combo's shown text and its key are the same string.
                    control.Text = retDto.GetDynamicFieldValue(filedName) as string;
                    control.Value = control.Text;
                }
            }
        }
        /// <summary>
        /// 设置表头栏位显示与否
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="visible"></param>
        private void SetControlVisible(string fieldName, bool visible)
        {
            // Only the header label's visibility changes; a field with no label is silently
            // ignored.
            var label = vh.WebVoucher.getLabelControl(fieldName);
            if (label == null)
                return;
            label.Visible = visible;
        }
        /// <summary>
        /// 表格中栏位是否显示
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="visible"></param>
        private void SetTableColumnVisible(string fieldName, bool visible)
        {
            // Only the first grid is searched, and the column is found by name. A missing column,
            // or one that is not a TongColumn, makes the call a no-op.
            var tableColumn = vh.WebVoucher.Grids[0].Columns.FromColumnName(fieldName) as TongColumn;
            if (tableColumn == null)
                return;
            tableColumn.Visible = visible;
        }
        /// <summary>
        /// 表格中栏位是否可以编辑
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="readOnly"></param>
        private void SetTableColumnReadOnly(string fieldName, bool readOnly)
        {
            // The lookup follows the same rules as SetTableColumnVisible: first grid only, found
            // by name, and a no-op when nothing matches.
            var tableColumn = vh.WebVoucher.Grids[0].Columns.FromColumnName(fieldName) as TongColumn;
            if (tableColumn == null)
                return;
            tableColumn.ReadOnly = readOnly;
        }

        /// <summary>
        /// 根据传入BOM获取拆行明细的值，返回对应Dictionary
        /// </summary>
        /// <param name="id"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        [AjaxMethod]
        public IList<Dictionary<string, object>> GetBomChangeDTO(string id, string code)
        {
            MipSplitDetailDTO retDTO = new MipSplitDetailDTO();
            StringBuilder returnValueStrings = new StringBuilder();
            // This comma list decides which detail fields GetReturnValue copies into the
            // dictionary sent back to the client.
            returnValueStrings.Append("Code,BomExpandType,Bom");

            // An empty or null id leaves Bom unset, so the returned "Bom" entry holds whatever the
            // new DTO holds by default.
            if (!string.IsNullOrEmpty(id))
            {
                IBOMService service = Ufida.T.EAP.Aop.ServiceFactory.getService() as IBOMService;
                retDTO.Bom = service.FindById(id);
            }


            // The expand type is always set to single level, whatever BOM was passed in.
            retDTO.BomExpandType = SCMEnum.BomExpandType.SingleLevel;
            retDTO.Code = code;

            Dictionary<string, object> returnValue = GetReturnValue(returnValueStrings.ToString(), retDTO);

            // The single dictionary is wrapped in a one-element list before it goes back to the
            // client.
            List<Dictionary<string, object>> returnList = new List<Dictionary<string, object>>();
            returnList.Add(returnValue);

            return returnList;
        }

        /// <summary>
        /// 根据传入的业务员id获得person
        /// </summary>
        /// <param name="idPerson"></param>
        /// <returns></returns>
        [AjaxMethod]
        public PersonDTO GetPersonChangeChangeData(string idPerson)
        {
            // The person lookup is passed straight through to GetAAData, so its result for an
            // unknown id is whatever that helper returns.
            return Ufida.T.UIP.Util.GetAAData.GetPersonDTO(idPerson);
        }

        /// <summary>
        /// 根据传入的外协商获得partner
        /// </summary>
        /// <param name="idPartner"></param>
        /// <returns></returns>
        [AjaxMethod]
        public PartnerDTO GetPartnerChangeChangeData(string idPartner)
        {
            return Ufida.T.UIP.Util.GetAAData.GetPartnerDTO(idPartner);
        }
        /// <summary>
        /// 根据传入的生产类型得到对应的dictionary
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public Dictionary<string, Ufida.T.EAP.Domains.DTO> GetProduceTypeEnumTypeChangeData(string produceTypeEnumType, string idBom, string idInventory)
        {
            // The dictionary comes back empty when neither produce type matches or when the
            // lookups find nothing.
            Dictionary<string, Ufida.T.EAP.Domains.DTO> returnDic = new Dictionary<string, Ufida.T.EAP.Domains.DTO>();
            //调用生产类型=自制件
            if (produceTypeEnumType == SCMEnum.ProduceTypeEnumType.IsMadeSelf.Id && !string.IsNullOrEmpty(idBom))
            {
                IBOMService bomService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IBOMService;
                long bomId;
                // Only the idmanufactureplant field is requested, with a filter built from the
                // parsed number, for example "id = 42". If idBom does not parse, an empty list is
                // used and nothing is added.
                IList list = long.TryParse(idBom, out bomId) ? bomService.FindList("idmanufactureplant", "id = " + bomId) : new ArrayList();
                if (list.Count > 0)
                {
                    BOMDTO bomDto = list[0] as BOMDTO;
                    // The department is the BOM's manufacture plant, resolved to a department DTO.
                    returnDic.Add("Department", Ufida.T.UIP.Util.GetAAData.GetDepartmentDTO(bomDto.Idmanufactureplant));
                }
            }
            //调用生产类型=委外件
            if (produceTypeEnumType == SCMEnum.ProduceTypeEnumType.IsDelegate.Id)
            {
                IInventoryService inventoryService = Ufida.T.EAP.Aop.ServiceFactory.getService() as IInventoryService;
                long inventoryId;
                // This works like the BOM branch: the inventory id must parse as a long, and only
                // the inventory's idpartner field is read.
                IList list = long.TryParse(idInventory, out inventoryId) ? inventoryService.FindList("idpartner", "id = " + inventoryId) : new ArrayList();
                if (list.Count > 0)
                {
                    PartnerDTO partner = Ufida.T.UIP.Util.GetAAData.GetPartner((list[0] as InventoryDTO).Idpartner);
                    // The client gets two keys here: "Department", from the partner's sales
                    // department, and "Partner", the partner itself.
                    returnDic.Add("Department", partner.SaleDepartment);
                    returnDic.Add("Partner", partner);
                }
            }
            return returnDic;
        }
        /// <summary>
        /// 获取返回参数对象
        /// </summary>
        /// <param name="strFieldNames"></param>
        /// <returns></returns>
        public Dictionary<string, object> GetReturnValue(string strFieldNames, MipSplitDetailDTO detail)
        {
            Dictionary<string, object> retlist = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(strFieldNames))
            {
                // The field list is split on commas without trimming, so "Code,BomExpandType,Bom"
                // gives three keys. A space after a comma would become part of the field name.
                string[] strs = strFieldNames.Split(new char[] { ',' });
                if (strs.Length > 0)
                {
                    for (int i = 0; i < strs.Length; i++)
                    {
                        // Dictionary.Add throws ArgumentException if a field name appears twice in
                        // strFieldNames.
                        retlist.Add(strs[i], detail.GetFieldValue(strs[i]));
                    }
                }
            }
            return retlist;
        }
    }
}
