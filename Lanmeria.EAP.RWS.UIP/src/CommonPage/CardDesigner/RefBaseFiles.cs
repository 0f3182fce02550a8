/*
 * Backs a dialog where the user picks a base-file DTO and then one of its properties. Each
 * choice's EnumItem.Code carries a JSON form of ItemAttributes. Page_Load reads VoucherName and
 * dtoName from the query string and loads voucher info when a name is given. On the first request
 * it fills the base-file combo, skipping DTOs whose names occur inside dtoName, selects the first
 * entry and fills the property combo for it. With a voucher name, only reference and numeric
 * properties are offered; otherwise every property is offered. GetBasePropsItems is an AjaxPro
 * method that builds the same property list from its parameters alone, and the static DTO list is
 * shared by all requests.
 */
using System;
using System.Collections.Generic;
using AjaxPro;
using Lanmeria.EAP.TSystem.Web;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Smart.Web.UI.WebControls;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.Aop;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Ufida.T.EAP.WebControls;
using System.Collections;

namespace Lanmeria.EAP.RWS.UIP.CommonPage.CardDesigner
{
    /// <summary>
    /// 基础档案引用框
    /// </summary>
    [AjaxNamespace("RefBaseFiles")]
    public class RefBaseFiles : BasePage
    {
        /// <summary>
        /// Both combo boxes use this one panel as their drop-down through DropDownPanelID.
        /// </summary>
        private readonly DropDownComboList DropDownComboList1 = new DropDownComboList { ID = "DropDownComboList1", ShowAddButton = false };
        private readonly Label LabTitle = new Label { ID = "LabTitle" };
        /// <summary>
        /// When the selection changes, the named client-side function is run instead of a postback.
        /// </summary>
        private readonly RefComboBox rcbBaseFiles = new RefComboBox { ID = "rcbBaseFiles", Width = new Unit("200px"), OnRefChanged = "rcbBaseFiles_SelectedIndexChanged()", DropDownPanelID = "DropDownComboList1" };
        private readonly Label LabPropTitle = new Label { ID = "LabPropTitle" };
        private readonly RefComboBox rcbBaseProps = new RefComboBox { ID = "rcbBaseProps", Width = new Unit("200px"), DropDownPanelID = "DropDownComboList1" };
        /// <summary>
        /// Each button runs only its client script. The trailing "return false" stops the browser
        /// from posting the form back.
        /// </summary>
        private readonly Button btnSave = new Button { CssClass = "btn_normal big", ID = "btnSave", AccessKey = "O", OnClientClick = "btOkClick();return false;" };
        private readonly Button btCancleAll = new Button { CssClass = "btn_normal big", ID = "btCancleAll", AccessKey = "C", OnClientClick = "window.close();return false;" };
        /// <summary>
        /// Carries the fields serialized by ItemAttributesToJson into an EnumItem's Code, so the
        /// client receives the DTO name, IDs and title with each choice.
        /// </summary>
        private class ItemAttributes
        {
            private string dtoName;
            private string idToProperty;
            private string idToDto;
            private string title;

            /// <summary>
            /// 显示名称
            /// </summary>
            public string Title
            {
                get { return title; }
                set { title = value; }
            }

            /// <summary>
            /// DTO名称
            /// </summary>
            public string DtoName
            {
                get { return dtoName; }
                set { dtoName = value; }
            }

            /// <summary>
            /// 关联列名称
            /// </summary>
            public string IdToProperty
            {
                get { return idToProperty; }
                set { idToProperty = value; }
            }

            /// <summary>
            /// 关联Dto名称
            /// </summary>
            public string IdToDto
            {
                get { return idToDto; }
                set { idToDto = value; }
            }
        }

        public IVoucherService vouService = ServiceFactory.getService() as IVoucherService;
        public IDTODictService dtoDictService = ServiceFactory.getService() as IDTODictService;
        public IUserDefineArticleDictService udaDictService = ServiceFactory.getService() as IUserDefineArticleDictService;

        /// <summary>
        /// When this is empty, every DTO property is offered. When it is set, properties are
        /// limited to reference and numeric types.
        /// </summary>
        public string strVoucherName = string.Empty;
        public VoucherInfo voucherInfo;
        /// <summary>
        /// Any base DTO whose name appears as a substring of this value is left out of the
        /// base-file list.
        /// </summary>
        private string dtoName = string.Empty;
        /// <summary>
        /// Both statics are shared across all requests and users. rcbBaseFilesBind overwrites
        /// dtolist, and rcbBasePropsBind reads whatever it currently holds.
        /// </summary>
        public static IUserDefineService userDefineService = ServiceFactory.getService() as IUserDefineService;
        private static IList<DTOInfo> dtolist = null;

        /// <summary>
        /// Sets the localized label and button text from global resources, then adds each control
        /// to the page.
        /// </summary>
        protected override void Page_PreLoad()
        {
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { DropDownComboList1 });
            LabTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8151");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { LabTitle });
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { rcbBaseFiles });
            LabPropTitle.Text = GetGlobalResourceObject("Voucher", "Voucher8152");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { LabPropTitle });
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { rcbBaseProps });
            btnSave.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { btnSave });
            btCancleAll.Text = GetGlobalResourceObject("Common", "CommonCancel");
            btCancleAll.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            AddControls(new Lanmeria.EAP.TSystem.Web.UI.Control[] { btCancleAll });
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {


            // Adds a text replacement for a voucher resource before the base class finishes the
            // load-complete step.
            context.AddResults(new[]{
                new ReplaceTextResult{ Id = "Resources.Voucher.Voucher8011" , Text = GetGlobalResourceObject("Voucher","Voucher8011")}
            });

            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // A negative expiry marks the response as already expired, so the browser does not
            // reuse a cached copy of the dialog.
            Response.Expires = -1;
            // Registering the type makes the AjaxPro method GetBasePropsItems callable from the
            // client.
            AjaxPro.Utility_RWS.RegisterTypeForAjax(this.GetType());

            if (Request.QueryString["VoucherName"] != null && Request.QueryString["VoucherName"] != string.Empty)
            {
                try
                {
                    strVoucherName = Request.QueryString["VoucherName"].Trim();
                }
                catch
                {
                }
            }
            if (Request.QueryString["dtoName"] != null && Request.QueryString["dtoName"] != string.Empty)
            {
                try
                {
                    dtoName = Request.QueryString["dtoName"].Trim();
                }
                catch
                {
                }
            }
            if (!string.IsNullOrEmpty(strVoucherName))
            {
                // voucherInfo is only loaded when a voucher name was supplied; otherwise it stays
                // null.
                voucherInfo = vouService.getVoucherInfo(strVoucherName);
            }
            if (!IsPostBack)
            {
                // The base-file list and the default property list are built only on the first
                // request, not on postbacks.
                rcbBaseFilesBind();
            }
            // These combo settings are applied on every request, whether or not binding ran.
            rcbBaseFiles.EnumName = "rcbBaseFiles";
            rcbBaseFiles.AllowEdit = false;
            rcbBaseProps.EnumName = "rcbBaseProps";
            rcbBaseProps.AllowEdit = false;
            // Gives the property combo an empty list when binding did not run or found no DTO.
            if (rcbBaseProps.EnumItems == null)
                rcbBaseProps.EnumItems = new List<EnumItem>();
            RegisterScript();
        }

        /// <summary>
        /// Returns null when a voucher name is set and the property is not a reference, money,
        /// number, decimal or integer field, and the caller skips null. The title joins the current
        /// base-file text and the property title, so "Dept" and "Name" give "Dept.Name".
        /// </summary>
        private EnumItem GetDtoPropertyItem(DTOPropertyInfo dpi, string DtoName)
        {
            EnumItem dtoPropertyInfo = null;
            if (string.IsNullOrEmpty(strVoucherName))
            {
                dtoPropertyInfo = new EnumItem();
                dtoPropertyInfo.Name = dpi.Title;
                dtoPropertyInfo.Id = dpi.Id;
                ItemAttributes itemAttributes = new ItemAttributes();
                itemAttributes.IdToProperty = dpi.Name;
                itemAttributes.DtoName = DtoName;
                itemAttributes.IdToDto = dpi.IdDto;
                itemAttributes.Title = rcbBaseFiles.Text + "." + dpi.Title;
                dtoPropertyInfo.Code = ItemAttributesToJson(itemAttributes);
            }
            else
            {
                if (dpi.Type == FieldType.Reference
                    || dpi.Type == FieldType.Money
                    || dpi.Type == FieldType.Number
                    || dpi.Type == FieldType.Decimal
                    || dpi.Type == FieldType.Integer)
                {
                    dtoPropertyInfo = new EnumItem();
                    dtoPropertyInfo.Name = dpi.Title;
                    dtoPropertyInfo.Id = dpi.Id;
                    ItemAttributes itemAttributes = new ItemAttributes();
                    itemAttributes.IdToProperty = dpi.Name;
                    itemAttributes.DtoName = DtoName;
                    itemAttributes.IdToDto = dpi.IdDto;
                    itemAttributes.Title = rcbBaseFiles.Text + "." + dpi.Title;
                    dtoPropertyInfo.Code = ItemAttributesToJson(itemAttributes);
                }
            }
            return dtoPropertyInfo;
        }

        /// <summary>
        /// Receives the voucher name and base-file text as arguments because an Ajax call has no
        /// page state. It finds the DTO by case-insensitive exact name in a freshly fetched list.
        /// It returns null when DtoName is empty or no DTO matches, and applies the same type
        /// filter as GetDtoPropertyItem.
        /// </summary>
        [AjaxMethod]
        public EnumItem[] GetBasePropsItems(string DtoName, string strVoucherName, string rcbBaseFilesText)
        {
            if (string.IsNullOrEmpty(DtoName))
            {
                return null;
            }
            DTOInfo findBaseDto = null;
            IList<Ufida.T.EAP.Domains.DTOInfo> dtoList = userDefineService.getBaseDtoList();
            foreach (DTOInfo dto in dtoList)
            {
                if (string.Compare(DtoName, dto.Name, true) == 0)
                {
                    findBaseDto = dto;
                    break;
                }
            }
            if (findBaseDto == null)
            {
                return null;
            }
            List<EnumItem> arrBaseProps = new List<EnumItem>();
            foreach (DTOPropertyInfo dpi in findBaseDto.propertyList)
            {
                // The "route" property of partnerdto is never offered, and both names are compared
                // in lower case.
                if (DtoName.ToLower() == "partnerdto" && dpi.Name.ToLower() == "route") continue;
                EnumItem dtoPropertyInfo = null;
                if (string.IsNullOrEmpty(strVoucherName))
                {
                    dtoPropertyInfo = new EnumItem();
                    dtoPropertyInfo.Name = dpi.Title;
                    dtoPropertyInfo.Id = dpi.Id;
                    ItemAttributes itemAttributes = new ItemAttributes();
                    itemAttributes.IdToProperty = dpi.Name;
                    itemAttributes.DtoName = DtoName;
                    itemAttributes.IdToDto = dpi.IdDto;
                    itemAttributes.Title = rcbBaseFilesText + "." + dpi.Title;
                    dtoPropertyInfo.Code = ItemAttributesToJson(itemAttributes);
                    arrBaseProps.Add(dtoPropertyInfo);
                }
                else
                {
                    if (dpi.Type == FieldType.Reference
                        || dpi.Type == FieldType.Money
                        || dpi.Type == FieldType.Number
                        || dpi.Type == FieldType.Decimal
                        || dpi.Type == FieldType.Integer)
                    {
                        dtoPropertyInfo = new EnumItem();
                        dtoPropertyInfo.Name = dpi.Title;
                        dtoPropertyInfo.Id = dpi.Id;
                        ItemAttributes itemAttributes = new ItemAttributes();
                        itemAttributes.IdToProperty = dpi.Name;
                        itemAttributes.DtoName = DtoName;
                        itemAttributes.IdToDto = dpi.IdDto;
                        itemAttributes.Title = rcbBaseFilesText + "." + dpi.Title;
                        dtoPropertyInfo.Code = ItemAttributesToJson(itemAttributes);
                        arrBaseProps.Add(dtoPropertyInfo);
                    }
                }
            }
            return arrBaseProps.ToArray();
        }

        /// <summary>
        /// Rebuilds the property combo for the first DTO in the static list whose name occurs
        /// inside DtoName. An empty name returns before the combo's items are replaced.
        /// </summary>
        private void rcbBasePropsBind(string DtoName)
        {
            if (DtoName == string.Empty)
                return;
            rcbBaseProps.EnumItems = new List<EnumItem>();
            DTOInfo findDto = null;

            // This is a substring match, not equality, so list order decides which DTO wins when
            // several names fit.
            foreach (DTOInfo dto in dtolist)
            {
                if (DtoName.IndexOf(dto.Name) > -1)
                {
                    findDto = dto;
                    break;
                }
            }

            if (findDto == null)
            {
                return;
            }

            foreach (DTOPropertyInfo dpi in findDto.propertyList)
            {
                EnumItem dtoPropertyInfo = GetDtoPropertyItem(dpi, DtoName);
                if (dtoPropertyInfo != null)
                {
                    rcbBaseProps.EnumItems.Add(dtoPropertyInfo);
                    // The first accepted property becomes the selected value unless the combo
                    // already has one.
                    if (string.IsNullOrEmpty(rcbBaseProps.Value))
                    {
                        rcbBaseProps.Value = dtoPropertyInfo.Id;
                        rcbBaseProps.Text = dtoPropertyInfo.Name;
                        rcbBaseProps.Code = dtoPropertyInfo.Code;
                    }
                }
            }
        }
        /// <summary>
        /// Refreshes the static DTO list and checks the current user's login. If the user is not
        /// logged in, or is null, the exception is handled for the page and no items are added.
        /// </summary>
        private void rcbBaseFilesBind()
        {
            dtolist = userDefineService.getBaseDtoList();

            UserInfo user = TPContext.Current.User as UserInfo;
            try
            {
                if (!user.IsLogin)
                {
                    throw new SessionException();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(Page);
                return;
            }
            foreach (DTOInfo dto in dtolist)
            {
                if (dtoName.IndexOf(dto.Name) > -1)
                {
                    continue;
                }
                // For the NCStandard version type these four DTOs are never offered.
                if (user.VersionType == VersionTypeEnum.NCStandard && (dto.Name == "ExpenseItemDTO" || dto.Name == "IncomeDTO" || dto.Name == "BankAccountDTO" || dto.Name == "SettleStyleDTO"))
                    continue;
                EnumItem dtoinfoitem = new EnumItem();
                // The shown name is the DTO title with "DTO" removed.
                dtoinfoitem.Name = dto.Title.Replace("DTO", string.Empty);
                // Appending a new GUID gives each item a different Id on every bind. The real DTO
                // id travels in Code as IdToDto.
                dtoinfoitem.Id = dto.Id + Guid.NewGuid().ToString();
                ItemAttributes itemAttributes = new ItemAttributes();
                itemAttributes.IdToProperty = "IdToProperty";
                itemAttributes.DtoName = dto.Name;
                itemAttributes.IdToDto = dto.Id;
                dtoinfoitem.Code = ItemAttributesToJson(itemAttributes);
                if (rcbBaseFiles.EnumItems == null)
                    rcbBaseFiles.EnumItems = new List<EnumItem>();
                rcbBaseFiles.EnumItems.Add(dtoinfoitem);
                // The first base file added becomes the selection, and its properties are bound at
                // once so both combos start consistent.
                if (string.IsNullOrEmpty(rcbBaseFiles.Value))
                {
                    rcbBaseFiles.Value = dtoinfoitem.Id;
                    rcbBaseFiles.Text = dtoinfoitem.Name;
                    rcbBaseFiles.Code = dtoinfoitem.Code;
                    rcbBasePropsBind(dto.Name);
                }
            }
        }

        /// <summary>
        /// Publishes the page theme name as a global client variable. The key check emits it only
        /// once per page.
        /// </summary>
        private void RegisterScript()
        {
            string themeNameScript = "<script language='javascript'> ";
            themeNameScript = themeNameScript + "var ThemeName='" + ThemeName + "';";
            themeNameScript = themeNameScript + "</script>";

            if (!Page.ClientScript.IsClientScriptBlockRegistered("ThemeName"))
            {
                Page.ClientScript.RegisterClientScriptBlock(GetType(), "ThemeName", themeNameScript);
            }
        }

        /// <summary>
        /// Produces the JSON string stored in EnumItem.Code.
        /// </summary>
        private string ItemAttributesToJson(ItemAttributes itemAttribute)
        {
            return JavaScriptSerializer.Serialize(itemAttribute);
        }
    }
}
