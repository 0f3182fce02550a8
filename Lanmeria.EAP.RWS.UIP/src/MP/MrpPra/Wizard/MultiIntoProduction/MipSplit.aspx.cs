/*
 * Builds a voucher page for splitting one production detail line into several lines, using AjaxPro
 * so that client script can call back into the page. Page_Load sends the tenant's decimal
 * precisions to the browser, turns off caching and calls InitCard. InitCard configures the
 * "MipSplitVoucher" layout and fetches the split DTO for the detailID query value. From the
 * inventory's unit, batch and free-item settings it decides which grid columns and header fields
 * are shown or editable. It passes flags to client script through hidden fields and limits the BOM
 * reference to matching BOMs. The [AjaxMethod] members return BOM, person, partner and department
 * data as the user edits rows.
 */
using AjaxPro;

using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.AopBase;
using Ufida.T.EAP.BaseSess;
using Ufida.T.EAP.Error;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Aop.WebSvcExt;
using Ufida.T.EAP.Cache;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Excel.Excel;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.EAP.Excel.ExcelLibrary.DebugRT;
using Ufida.T.EAP.Excel.ExcelLibrary.SpreadSheet;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.EAP.FileHandle.Interface;
using Ufida.T.EAP.Lock.Interface;
using Ufida.T.EAP.Login.Interface;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.MessageCenter;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.DTS.DTO;
using Ufida.T.EAP.DTS.Interface;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.EAP.OSS.OSSPubBucketHelper;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.EAP.Print.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.QueryExt.Interface;
using Ufida.T.EAP.RedisMessage.Interface;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.Security;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.SystemObject.TongGrid;
using Ufida.T.EAP.TableColumn;
using Ufida.T.EAP.UIP_RWS;
using Ufida.T.EAP.UIP_RWS.Table;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WebComponent;
using Ufida.T.EAP.WebCoreFrame;
using Ufida.T.EAP.WebLib;
using Ufida.T.EAP.Util;
using Ufida.T.EAP.Voucher;
using Ufida.T.EAP.Voucher.WebController_RWS;
using Ufida.T.EAP.Voucher.WebComponent;
using Ufida.T.EAP.Voucher.WebComponent_RWS;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebControls.Controller;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.EAP.WebObject;
using Ufida.T.EAP.VoucherExt.DTO;
using Ufida.T.EAP.VoucherExt.Interface;

using Ufida.T.BAP.Base;
using Ufida.T.BAP.Web.import;
using Ufida.T.BAP.Web.Manager;
using Ufida.T.BAP.Web.Util;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Web.ImportExport;

using Ufida.T.SM.DTO;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface;

using Ufida.T.SCM.Base;

using Ufida.T.FI.Base;

using Ufida.T.FI.Verification.Web;

using Ufida.T.EAP.UCF.Interface;

using Ufida.T.EAP.VoucherUIExtend.Interface;

using Ufida.T.TUFO.FormReport.DTO;

using Ufida.T.MP.DTO;
using Ufida.T.MP.Interface;

using Ufida.T.UIP;
using Ufida.T.UIP.Util;
using Ufida.T.UIP.Base.ExceptionHandler;

using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;

using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;

namespace Lanmeria.EAP.RWS.UIP.MP.MrpPra.Wizard.MultiIntoProduction
{
    /// <summary>
    /// 工序拆分
    /// </summary>
    [AjaxNamespace("MipSplitHelper")]
    public class MipSplit : App_Code.BasePage
    {
        /// <summary>
        /// 单据辅助类
        /// </summary>
        private VoucherHelper vh;
        #region PreLoad

        /// <summary>
        /// Registers the form, the voucher, the hidden fields that carry flags to client script,
        /// and the two buttons, each fixed at 60px wide.
        /// </summary>
        protected override void Page_PreLoad()
        {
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

            btnOK.AddStyle("width: 60px");
            this.AddControls(btnOK);
            btnCancel.AddStyle("width: 60px");
            this.AddControls(btnCancel);
        }
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion
        #region Load
        protected void Page_Load(object sender, EventArgs e)
        {
            // Registers the page type with AjaxPro, so the [AjaxMethod] members below can be
            // called from client script under the "MipSplitHelper" namespace.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(MipSplit));

            try
            {
                // 根据登录企业决定输入框的最大小数位数
                int tenantQuantityDigit = BusinessContext.Current.AccountInfo.QuantityPrecision;
                int tenantExchangeRateDigit = BusinessContext.Current.AccountInfo.ExchangeRatePrecision;
                // With a quantity precision of 2 and an exchange-rate precision of 6, the script
                // is
                // window['$T.ClientContext']={'QuantityDecimalDigits':2,'ExchangeRateDecimalDigits':6};
                // and it runs at startup under the key "__controller".
                string script = "window['$T.ClientContext']={'QuantityDecimalDigits':" + tenantQuantityDigit.ToString()
                    + ",'ExchangeRateDecimalDigits':" + tenantExchangeRateDigit.ToString() + "};";
                this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "__controller", script, true);

                Response.Expires = 0;
                Response.Cache.SetNoStore();
                Response.AppendHeader("Pragma", "no-cache");

                // 注册小数输入框数字位数
                SystemManager.RegisterDecimalDigit(this.Page);
                InitCard();
            }
            catch (Exception ex)
            {
                // Any exception from the setup above, including those raised inside InitCard, is
                // passed to a handler chosen for its type, which reports it on this page.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }

           
        }
        /// <summary>
        /// Resolved from ServiceFactory on every access; the as-cast gives null if the returned
        /// service does not implement IMipVoucherService.
        /// </summary>
        private IMipVoucherService MipVoucherService
        {
            get
            {
                return ServiceFactory.getService() as IMipVoucherService;
            }
        }
        /// <summary>
        /// Sets up the first grid of the layout so that rows can be copied and deleted but not
        /// added or inserted, shows 6 empty rows, and wires grid events to named client-side
        /// handlers. It then loads the voucher in New state and fills it from the split DTO for the
        /// detail in the query string.
        /// </summary>
        protected void InitCard()
        {
            //卡片界面处理
            WebVoucher1.ShowTitle = false;
            VoucherInfo vui = VoucherHelper.getVoucherInfo("MipSplitVoucher", string.Empty);
            vh = new VoucherHelper(WebVoucher1, typeof(MipSplitDTO));
            vui.Tables[0].AllowAdd = false;
            vui.Tables[0].AllowCopyNew = true;
            vui.Tables[0].AllowDelete = true;
            vui.Tables[0].AllowInsert = false;
            vui.Tables[0].EmptyRowCount = 6;
            vui.Tables[0].EnableSeparate = false;
            vui.Tables[0].OnEnterRow = "OnRowEnterHandler";
            ((DTO)vui.Tables[0]).SetFieldValue("OnRefChanged", "OnGridRefChangedHandler");
            vui.Tables[0].OnRefCboClick = "OnBodyRefCboClickHandler";
            ((DTO)vui.Tables[0]).SetFieldValue("OnRefClicked", "OnGridRefClickHandler");
            ((DTO)vui.Tables[0]).SetFieldValue("OnRefClick", "OnGridRefClickHandler");
            ((DTO)vui.Tables[0]).SetFieldValue("OnCellValueChanged", "OnGridValueChangeHandler");


            PrivilegeManager pm = new PrivilegeManager();
            vh.LoadVoucher(vui);
            HelpControl.PutContainer(form1, Request.Url.ToString());
            vh.EditState = EnumEditState.New;
            //初始化界面的资源
            this.btnOK.Text = GetGlobalResourceObject("UA", "btnOK").ToString();
            this.btnCancel.Text = GetGlobalResourceObject("UA", "btnCancel").ToString();
            //标题
            Title = GetGlobalResourceObject("MP", "MP_MIP_BtnSplitLine").ToString();

            // The detailID query value is passed on without checks, so a missing parameter reaches
            // GetSplitDTO as null.
            string detailID = Request.QueryString["detailID"];
            MipSplitDTO retDto = MipVoucherService.GetSplitDTO(detailID);


            // Column and flag changes happen only when the DTO has at least one split detail;
            // otherwise isSingleUnit, isFix and isBatch keep their initial values.
            if (retDto.MipSplitDetails.Count > 0)
            {
                //单计量单位时，隐藏辅计量单位相关列（“辅计量单位”、“换算率”、数量（辅））
                //固定换算率/浮动换算率时，显示上述列

                if (retDto.Inventory.IsSingleUnit)
                {
                    this.SetTableColumnReadOnly("UnitExchangeRate", true);
                    this.SetTableColumnReadOnly("Quantity2", true);
                    this.SetTableColumnVisible("Unit2", false);
                    this.SetTableColumnVisible("UnitExchangeRate", false);
                    this.SetTableColumnVisible("Quantity2", false);
                    this.SetControlVisible("Unit2", false);
                    this.SetControlVisible("Quantity2", false);
                    isSingleUnit.Value = "true";
                }
                else
                {
                    isSingleUnit.Value = "false";
                    // Change-type code "01" locks the exchange rate and sets isFix to "true", and
                    // "00" unlocks it and sets isFix to "false". Any other code leaves the
                    // exchange-rate column's read-only state and isFix unchanged, although the
                    // secondary-unit columns are still shown.
                    if (retDto.Unit.ChangeType1.Code == "01")
                    {
                        this.SetTableColumnReadOnly("UnitExchangeRate", true);
                        this.SetTableColumnReadOnly("Quantity2", false);
                        isFix.Value = "true";
                    }
                    else if (retDto.Unit.ChangeType1.Code == "00")
                    {
                        this.SetTableColumnReadOnly("UnitExchangeRate", false);
                        this.SetTableColumnReadOnly("Quantity2", false);
                        isFix.Value = "false";
                    }
                    this.SetTableColumnVisible("Unit2", true);
                    this.SetTableColumnVisible("UnitExchangeRate", true);
                    this.SetTableColumnVisible("Quantity2", true);
                    this.SetControlVisible("Unit2", true);
                    this.SetControlVisible("Quantity2", true);
                }

                // The Batch column is shown and editable only for batch-managed inventory, and
                // isBatch mirrors that choice for client script.
                if (retDto.Inventory.IsBatch)
                {
                    this.SetTableColumnVisible("Batch", true);
                    this.SetTableColumnReadOnly("Batch", false);
                    isBatch.Value = "true";
                }
                else
                {
                    this.SetTableColumnVisible("Batch", false);
                    this.SetTableColumnReadOnly("Batch", true);
                    isBatch.Value = "false";
                }
            }

             // Client script receives "true" or "false" for Add rights on function codes "OM05"
             // and "MP05".
             hasOutSourceAddAuth.Value = SCMAuth.HaveFucAuth("OM05", "Add") ? "true" : "false";
             hasManufactureAddAuth.Value = SCMAuth.HaveFucAuth("MP05", "Add") ? "true" : "false";
             logindate.Value = TPDateTime.ToString(BusinessContext.Current.UserInfo.LoginDate, TPDateTime.ToStringStyle.DateOnly);
            // bool.ToString gives "True" or "False", and ToLower makes these match the
            // "true"/"false" strings used in the other hidden fields.
            isMadeSelf.Value = retDto.Inventory.IsMadeSelf.ToString().ToLower();

            isMadeRequest.Value = retDto.Inventory.IsMadeRequest.ToString().ToLower();

            // The cast to the base DTO type is what exposes ID here.
            idInventory.Value = ((Ufida.T.EAP.Domains.DTO)retDto.Inventory).ID.ToString();
            vh.SetDTO(retDto);
            SetFreeItemValue(retDto);

            // For each i from 0 to 9, the inventory's dynamic field "Userfreeitem"+i is parsed as
            // an int: 0 hides both the header control and the grid column "freeItem"+i, and any
            // other number shows them. A null or non-numeric value makes this throw, and
            // Page_Load's catch then handles the exception.
            for (int i = 0; i < 10; i++)
            {
                int userFreeItem =int.Parse(( retDto.Inventory.GetDynamicFieldValue("Userfreeitem" + i.ToString())).ToString());
                this.SetControlVisible("freeItem" + i.ToString(), userFreeItem == 0 ? false : true);
                this.SetTableColumnVisible("freeItem" + i.ToString(), userFreeItem == 0 ? false : true);
            }

            //BOM列参照设置
            Ufida.T.EAP.SystemObject.TableColumnInfo tci = vui.Tables[0].FindColumn("Bom");
            if (tci != null)
            {
                tci.SetFieldValue("RefAddPageWidth", "1020px");
                tci.SetFieldValue("RefAddPageHeight", "650px");
                tci.SetFieldValue("RefAddPage", "BAPView/VoucherTree.aspx?sysId=aa&mId=aa1041&pId=voucherTreeView");
                // With inventory ID 15 and freeitem0 equal to "Red", the finished filter is
                // "BomDTO.idInventory='15' AND BomDTO.disabled=0 AND BomDTO.voucherstate='189' AND
                // (BomDTO.freeitem0='Red' OR ISNULL(BomDTO.freeitem0,'')='')".
                string strBomDropWhere="BomDTO.idInventory='" + retDto.Inventory.ID?.ToString() + "' AND BomDTO.disabled=0 AND BomDTO.voucherstate='189'";
                for (int k = 0; k < 10; k++)
                {
                    string freeItemStr = "freeitem" + k.ToString();
                    object value = ((DTO)retDto).GetDynamicFieldValue(freeItemStr);
                    if (!SCMSystem.IsNullOrEmpty(value))
                    {
                        // Each free item that is set on the detail narrows the list to BOMs with
                        // the same value or with that item blank. Single quotes in the value are
                        // doubled, so O'Neil becomes O''Neil inside the quoted literal.
                        strBomDropWhere = strBomDropWhere +" AND (BomDTO." + freeItemStr + "='" + value.ToString().Replace("'", "''") + "' OR ISNULL(BomDTO." + freeItemStr + ",'')='')";
                    }
                }
                tci.DropDownWhere = strBomDropWhere;
                tci.RefWhere = strBomDropWhere;
                // Users without Add rights on "AA1041" lose both the add option and the add button
                // in the BOM reference.
                if (!pm.HasPrivilegeByOperation("AA1041", "Add"))
                {
                    tci.SetFieldValue("AllowAdd", false);
                    tci.SetFieldValue("RefAddButtonVisible", false);

                }
            }


            // Loads reference data for the grid's reference columns after the BOM column filter
            // has been set.
            RefLoader rl = new RefLoader();
            rl.LoadVoucherGridRef(vui.Tables[0]);
            // The edit state is set again, this time directly on the WebVoucher, after the DTO and
            // the references have been loaded.
            vh.WebVoucher.EditState = EnumEditState.New;
        }

        /// <summary>
        /// Copies freeitem0 through freeitem9 from the DTO into the header combo boxes with
        /// matching IDs, using the same string for both text and value. Missing combo boxes are
        /// skipped, and a value that is not a string becomes null through the as-cast.
        /// </summary>
        private void SetFreeItemValue(MipSplitDTO retDto)
        {
            for (int i = 0; i < 10; i++)
            {
                string freeItemFieldName = "freeitem" + i.ToString();
                RefComboBox rcb = ((WebVoucher)vh.WebVoucher).FindControl(freeItemFieldName) as RefComboBox;
                if (rcb != null)
                {
                    rcb.Text = retDto.GetDynamicFieldValue(freeItemFieldName) as string;
                    rcb.Value = rcb.Text;
                }
            }
        }

        /// <summary>
        /// 设置表头字段的显示
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="visible"></param>
        private void SetControlVisible(string fieldName, bool visible)
        {
            // A field with no label control is ignored without error.
            LabelControl lc = vh.WebVoucher.getLabelControl(fieldName);
            if (lc == null)
                return;
            lc.Visible = visible;
        }

        /// <summary>
        /// 设置表格列是否显示
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="visible"></param>
        private void SetTableColumnVisible(string fieldName, bool visible)
        {
            // Only the first grid is searched, and a column name that is not found is ignored
            // without error.
            TongColumn tc = vh.WebVoucher.Grids[0].Columns.FromColumnName(fieldName) as TongColumn;
            if (tc == null)
                return;
            tc.Visible = visible;
        }

        /// <summary>
        /// 设置表格列是否只读
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="readOnly"></param>
        private void SetTableColumnReadOnly(string fieldName, bool readOnly)
        {
            // Looks up the column the same way as SetTableColumnVisible, so an unknown name is
            // ignored here too.
            TongColumn tc = vh.WebVoucher.Grids[0].Columns.FromColumnName(fieldName) as TongColumn;
            if (tc == null)
                return;
            tc.ReadOnly = readOnly;
        }
        #endregion

        #region Ajax方法
        /// <summary>
        /// Returns one dictionary with the keys Code, BomExpandType and Bom. Bom is the BOM found
        /// by id, or stays unset when id is empty. The expand type is always SingleLevel, and Code
        /// is echoed back unchanged.
        /// </summary>
        [AjaxMethod]
        public IList<Dictionary<string, Object>> GetBomChangeDTO(string id, string code)
        {
            MipSplitDetailDTO dto = new MipSplitDetailDTO();
            StringBuilder sbtp = new StringBuilder();
            sbtp.Append("Code,BomExpandType,Bom");
            if (!string.IsNullOrEmpty(id))
            {
                //根据客户前台传来的主键获取对象
                IBOMService bomFindService = ServiceFactory.getService() as IBOMService;
                dto.Bom = bomFindService.FindById(id);
            }
            dto.BomExpandType = SCMEnum.BomExpandType.SingleLevel;
            dto.Code = code;
            //根据完整数据项名获取值
            Dictionary<string, object> retValue = this.GetReturnValue(sbtp.ToString(), dto);
            List<Dictionary<string, Object>> retList = new List<Dictionary<string, object>>();
            retList.Add(retValue);
            return retList;
        }

        /// <summary>
        /// 更改工序委外后的部门信息
        /// 参数 person:工序委外变更后的职员id:idPerson
        /// 返回值 :职员对应的部门信息
        /// </summary>
        [AjaxMethod]
        public PersonDTO GetPersonChangeChangeData(string idPerson)
        {
            return GetAAData.GetPersonDTO(idPerson);
        }

        /// <summary>
        /// 更改工序委外后的部门信息
        /// 参数 person:工序委外变更后的往来单位id:idPartner
        /// 返回值 :往来单位对应的部门信息
        /// </summary>
        [AjaxMethod]
        public PartnerDTO  GetPartnerChangeChangeData(string idPartner)
        {
            return GetAAData.GetPartnerDTO(idPartner);
        }

        /// <summary>
        /// For a self-made produce type with a numeric idBom, returns the department of the BOM's
        /// manufacture plant under "Department". For a delegate type with a numeric idInventory,
        /// returns the inventory partner's sale department under "Department" and the partner
        /// itself under "Partner". When nothing matches or no record is found, the dictionary is
        /// empty.
        /// </summary>
        [AjaxMethod]
        public Dictionary<string, DTO> GetProduceTypeEnumTypeChangeData(string produceTypeEnumType, string idBom, string idInventory)
        {
            Dictionary<string, DTO> retDic = new Dictionary<string, DTO>();
            //自制
            long bomId;
            if (produceTypeEnumType == SCMEnum.ProduceTypeEnumType.IsMadeSelf.Id && !string.IsNullOrEmpty(idBom) && long.TryParse(idBom, out bomId))
            {
                // Only a successfully parsed long reaches the "id = " filter, so the filter text
                // is always a plain number.
                IList retBomList = (ServiceFactory.getService() as IBOMService).FindList("idmanufactureplant", "id = " + bomId.ToString());
                if (retBomList.Count > 0)
                {
                    BOMDTO temp = retBomList[0] as BOMDTO;
                    retDic.Add("Department", GetAAData.GetDepartmentDTO(temp.Idmanufactureplant));
                }
            }
            long inventoryId;
            if (produceTypeEnumType == SCMEnum.ProduceTypeEnumType.IsDelegate.Id && long.TryParse(idInventory, out inventoryId))
            {
                IList retList = (ServiceFactory.getService() as IInventoryService).FindList("idpartner", "id = " + inventoryId.ToString());
                if (retList.Count > 0)
                {
                    PartnerDTO pd = GetAAData.GetPartner((retList[0] as InventoryDTO).Idpartner);
                    retDic.Add("Department", pd.SaleDepartment);
                    retDic.Add("Partner", pd);
                }
            }

            return retDic;
        }

        /// <summary>
        /// Splits a comma list of field names and reads each field from the detail, so "Code,Bom"
        /// yields two entries keyed "Code" and "Bom". A null or empty list yields an empty
        /// dictionary, and a repeated name makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, Object> GetReturnValue(string strFieldNames, MipSplitDetailDTO detail)
        {
            Dictionary<string, Object> retValues = new Dictionary<string, Object>();
            if (!string.IsNullOrEmpty(strFieldNames))
            {
                string[] fieldArray = strFieldNames.Split(',');
                if (fieldArray.Length > 0)
                {
                    for (int i = 0; i < fieldArray.Length; i++)
                    {
                        retValues.Add(fieldArray[i], detail.GetFieldValue(fieldArray[i]));
                    }
                }
            }
            return retValues;
        }
        #endregion
        readonly HtmlForm form1 = new HtmlForm() { ID = "form1" };
        #region aspx上的控件声明
        /// <summary>
        /// hidePanel runs on the client after the voucher loads, and onWebVoucherBodyValueChange
        /// runs on each body value change.
        /// </summary>
        readonly WebVoucher WebVoucher1 = new WebVoucher() { AfterLoadVoucherClientEvent = "hidePanel", ID = "WebVoucher1", SkipHeight = 20, OnBodyValueChange = "onWebVoucherBodyValueChange", LabelAlignment = WebVoucher.EnumAlignment.Right };
        /// <summary>
        /// The hidden fields below are filled in InitCard and read by client script as
        /// "true"/"false" flags, an inventory ID or a date string.
        /// </summary>
        readonly HiddenField isBatch = new HiddenField() { ID = "isBatch" };
        readonly HiddenField isSingleUnit = new HiddenField() { ID = "isSingleUnit" };
        readonly HiddenField idInventory = new HiddenField() { ID = "idInventory" };
        readonly HiddenField isFix = new HiddenField() { ID = "isFix" };
        readonly HiddenField hasOutSourceAddAuth = new HiddenField() { ID = "hasOutSourceAddAuth" };
        readonly HiddenField hasManufactureAddAuth = new HiddenField() { ID = "hasManufactureAddAuth" };
        readonly HiddenField isMadeSelf = new HiddenField() { ID = "isMadeSelf" };
        readonly HiddenField isMadeRequest = new HiddenField() { ID = "isMadeRequest" };
        
        readonly HiddenField logindate = new HiddenField() { ID = "logindate" };
        
        /// <summary>
        /// Each button calls its client-side handler, and "return false" stops the click from
        /// posting the form.
        /// </summary>
        readonly Button btnOK = new Button() { ID = "btnOK", OnClientClick = "btnOK_Click();return false;", ToolTip = "(Alt+O)" };
        readonly Button btnCancel = new Button() { ID = "btnCancel", OnClientClick = "btnCancel_Click();return false;", ToolTip = "(Alt+C)" };
        #endregion
    }
}
