/*
 * Builds the dialog for adding a user-defined item to a voucher DTO and exposes the AjaxPro
 * methods its client script calls. Page_PreLoad adds the code-built controls and sets the button
 * texts. Page_Load then registers the page for Ajax and reads the query string into the public
 * fields. After that it hides the list rows by style bit, sets the archive flag and fills the
 * combo lists, in that order because the later steps read the fields. GetCurrentDTO and
 * AddUserDefItem work only from their arguments and the static services: they deserialize a JSON
 * item, resolve the voucher by name and call the extend services. AddUserDefItem also mirrors the
 * item between GLDoc and GLReferenceDoc.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.AA.DTO;
using Ufida.T.AA.DTO.DataSrv;
using Ufida.T.AA.PubBusiness.UserDefineArticle;
using Ufida.T.BAP.Web.Util;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Metadata.Metadata.DesignerToMetadataFile;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.SystemObject.BapMeta;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.WebControls;
using Ufida.T.EAP.WebController;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.FunctionEnableSetting;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface.UtilClass;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.UFWeb.UI;
using System.Text;

namespace Lanmeria.EAP.RWS.UIP.SM.UserDefineItem
{
    [AjaxNamespace("CommonPage_CardDesigner_ExtendUserDefineItem")]
    public partial class ExtendUserDefineItem : BasePage
    {
        /// <summary>
        /// These services are resolved once, when the class is first used, and are shared by every
        /// request and Ajax call. The explicit casts throw if the returned object lacks the
        /// interface, while the as on the next line leaves functionEnableService null instead.
        /// </summary>
        public static IVoucherService vouService = (IVoucherService)ServiceFactory.getService();
        public static IFunctionEnable functionEnableService = ServiceFactory.getService() as IFunctionEnable;
        public static IUserDefineArticleIOService myUDAService = (IUserDefineArticleIOService)ServiceFactory.getService();
        public static IUserDefineExtendService userDefItemExtendSvc = (IUserDefineExtendService)ServiceFactory.getService();
        public static IUserDefineExtendUIService userDefItemUISvc = (IUserDefineExtendUIService)ServiceFactory.getService();

        /// <summary>
        /// Each page instance builds its own controls here, but they render only after Page_PreLoad
        /// adds them. This panel is found by its ID string through the DropDownPanelID of
        /// cctValueFrom and cctFieldType, so renaming either side breaks the link.
        /// </summary>
        private readonly DropDownComboList DropDownComboList1 = new DropDownComboList { ID = "DropDownComboList1", ShowAddButton = false };
        /// <summary>
        /// Referenced by ID from the dropdownpanelid attribute that Page_PreLoad sets on
        /// cctUseVoucher.
        /// </summary>
        private readonly DropDownGrid ddcListSpreadLevel = new DropDownGrid { ID = "ddcListSpreadLevel", ShowAddButton = false, ShowEditButton = false, ShowFindButton = false, AutoHover = false, Height = new Unit("192px"), Width = new Unit("1px") };
        /// <summary>
        /// Starts as "true"; SetInfo overwrites it with the archive check, or with "true" again
        /// when the check throws.
        /// </summary>
        private readonly HtmlInputHidden isUADUsed = new HtmlInputHidden { ID = "isUADUsed", Value = "true" };
        private readonly HtmlTableRow ClassificationTr = new HtmlTableRow { ID = "ClassificationTr" };
        private readonly HtmlTableRow RangeTr = new HtmlTableRow { ID = "RangeTr" };
        private readonly HtmlTableRow cctUseVoucherTr = new HtmlTableRow { ID = "cctUseVoucherTr" };
        private readonly Label Classification = new Label { ID = "Classification" };
        /// <summary>
        /// The group names make RadioPri/RadioPub one exclusive pair and RadioNvc/RadioDecm
        /// another.
        /// </summary>
        private readonly RadioButton RadioPri = new RadioButton { ID = "RadioPri", Text = "专用", GroupName = "Range" };
        private readonly RadioButton RadioPub = new RadioButton { ID = "RadioPub", Text = "公用", GroupName = "Range" };
        private readonly RadioButton RadioNvc = new RadioButton { ID = "RadioNvc", Text = "字符", GroupName = "Type" };
        private readonly RadioButton RadioDecm = new RadioButton { ID = "RadioDecm", Text = "数值", GroupName = "Type" };

        private readonly TextBox ctTitle = new TextBox { ID = "ctTitle", Text = "", Width = new Unit("53%") };

        /// <summary>
        /// Each visible reference control is paired with a hidden field of the same ID minus the
        /// leading "c", such as cctValueFrom and ctValueFrom.
        /// </summary>
        private readonly RefComboBox cctValueFrom = new RefComboBox { ID = "cctValueFrom", DropDownPanelID = "DropDownComboList1", Width = new Unit("190"), OnRefChanged = "myComboClick" };
        private readonly HiddenField ctValueFrom = new HiddenField { ID = "ctValueFrom" };

        private readonly RefTextBox cctValue = new RefTextBox { ID = "cctValue", Width = new Unit("189px"), OnRefClick = "MyRefClick" };
        private readonly HiddenField ctValue = new HiddenField { ID = "ctValue" };

        private readonly RefComboBox cctFieldType = new RefComboBox { ID = "cctFieldType", DropDownPanelID = "DropDownComboList1", Width = new Unit("190"), OnRefChanged = "myComboClick" };
        private readonly HiddenField ctFieldType = new HiddenField { ID = "ctFieldType" };

        private readonly TextBox ctMaxLength = new TextBox { ID = "ctMaxLength", Width = new Unit("50") };
        /// <summary>
        /// Starts disabled, so its value is not editable until something on the client enables it.
        /// </summary>
        private readonly TextBox ctDecimalNumber = new TextBox { ID = "ctDecimalNumber", Width = new Unit("51"), Enabled = false };
        private readonly CheckBox ctAllowNone = new CheckBox { ID = "ctAllowNone", Text = "必录" };
        private readonly CheckBox ctVisible = new CheckBox { ID = "ctVisible", Text = "显示", Checked = true };

        private readonly RefTextBox cctUseVoucher = new RefTextBox { ID = "cctUseVoucher", Width = new Unit("189px"), RefPage = "../CommonPage/RefPage.aspx", RefDataSource = "BaseRefIncomeDTO", RefObject = "IncomeDTO", RefCategoryTreeVisible = true, RefShowField = "Name", OnRefClick = "MyRefClick" };
        private readonly HiddenField ctUseVoucher = new HiddenField { ID = "ctUseVoucher" };
        /// <summary>
        /// OnClientClick returns the result of ClientClickOK(), so a false return stops the
        /// button's postback.
        /// </summary>
        private readonly Button btnSave = new Button { ID = "btnSave", AccessKey = "O",TabIndex = 109, OnClientClick = "return ClientClickOK();" };
        private readonly Button btnCancel = new Button { ID = "btnCancel", AccessKey = "O",TabIndex = 110, OnClientClick = "window.close();" };


        /// <summary>
        /// Filled by GetQueryString during Page_Load; before that call they hold the defaults shown
        /// here.
        /// </summary>
        public String voucherName = String.Empty;
        public string dtoName = String.Empty;
        public string type = String.Empty;
        // 单据风格信息
        public int voucherStyle = 5;
        // 是否可以编辑展示特性
        public bool canEditShow = true;
        /// <summary>
        /// Controls are added in a fixed order, and cctUseVoucher gets its attributes before it is
        /// added. The OK and Cancel buttons are added last, after their texts come from the
        /// "Common" global resources.
        /// </summary>
        protected override void Page_PreLoad()
        {
            // 1.添加公共隐藏控件信息
            this.AddControls(this.DropDownComboList1);
            base.AddControls(this.ddcListSpreadLevel);
            base.AddControls(this.isUADUsed);
            base.AddControls(this.ClassificationTr);
            base.AddControls(this.RangeTr);
            base.AddControls(this.cctUseVoucherTr);
            base.AddControls(this.Classification);
            base.AddControls(this.RadioPri);
            base.AddControls(this.RadioPub);
            base.AddControls(this.RadioNvc);
            base.AddControls(this.RadioDecm);
            base.AddControls(this.ctTitle);
            base.AddControls(this.cctValueFrom);
            base.AddControls(this.ctValueFrom);
            this.AddControls(this.cctValue);
            this.AddControls(this.ctValue);
            this.AddControls(this.cctFieldType);
            this.AddControls(this.ctFieldType);
            this.AddControls(this.ctMaxLength);
            this.AddControls(this.ctDecimalNumber);
            this.AddControls(this.ctAllowNone);
            this.AddControls(this.ctVisible);

            cctUseVoucher.Attributes["autoloaddata"] = "true";
            cctUseVoucher.Attributes["showrefbutton"] = "true";
            cctUseVoucher.Attributes["dropdownpanelid"] = "ddcListSpreadLevel";
            this.AddControls(this.cctUseVoucher);
            this.AddControls(this.ctUseVoucher);
            // 2.添加按钮资源信息

            // 保存按钮
            btnSave.Attributes["class"] = "btn_normal big";
            btnSave.Text = GetGlobalResourceObject("Common", "CommonOK");
            btnSave.ToolTip = GetGlobalResourceObject("Common", "CommonOK_Tip");
            this.AddControls(btnSave);
            // 取消按钮
            btnCancel.Attributes["class"] = "btn_normal big";
            btnCancel.Text = GetGlobalResourceObject("Common", "CommonCancel");
            btnCancel.ToolTip = GetGlobalResourceObject("Common", "CommonCancel_Tip");
            this.AddControls(btnCancel);
        }

        /// <summary>
        /// The four ReplaceTextResult entries tie the resource placeholder Ids to their localized
        /// texts. They are added before the base call so that they are already in the context when
        /// base.Page_LoadComplete runs.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // 提示信息
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonCancel", Text = this.GetGlobalResourceObject("Common", "CommonCancel") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonCancel_Tip", Text = this.GetGlobalResourceObject("Common", "CommonCancel_Tip") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonOK", Text = this.GetGlobalResourceObject("Common", "CommonOK") });
            context.AddResults(new ReplaceTextResult { Id = "Resources:Common,CommonOK_Tip", Text = this.GetGlobalResourceObject("Common", "CommonOK_Tip") });

            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, System.EventArgs e)
        {
            try
            {
                // Without this registration the client cannot reach the methods marked AjaxMethod.
                Utility_RWS.RegisterTypeForAjax(this.GetType());
                // Must run first: the style check below and InitControls both read voucherStyle,
                // type and canEditShow.
                GetQueryString();
                // 根据单据样式避免显示列表相关内容
                if ((voucherStyle & 2) == 2)
                {
                    // Bit 2 of the style decides this. With the default 5 (binary 101), 5 & 2 is 0
                    // and the rows stay visible; with 6 (binary 110), 6 & 2 is 2 and all three
                    // rows are hidden.
                    ClassificationTr.Visible = false;
                    RangeTr.Visible = false;
                    cctUseVoucherTr.Visible = false;
                }
                this.SetInfo();
                this.InitControls();
            }
            catch (Exception ex)
            {
                // Any exception from registration, query reading or control setup ends here, so
                // the page is handed to the handler instead of finishing its setup.
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this.Page);
            }
        }
        private void GetQueryString()
        {
            // 单据名称
            voucherName = HttpGetter.GetString("VoucherName");
            // DTO名称
            dtoName = HttpGetter.GetString("DTOName");
            // 类型
            type = HttpGetter.GetString("Type");
            // 单据风格
            voucherStyle = HttpGetter.GetInt("VoucherStyle");
            // 是否可编辑
            string canEdit = HttpGetter.GetString("CanEditShow");
            // When the parameter is missing, canEditShow keeps its default of true. Only "0" turns
            // editing off, and any other value turns it on.
            if (canEdit != null)
            {
                // Lowercasing has no effect on "0", so the test is an exact match against "0".
                if (canEdit.ToLower() == "0")
                {
                    canEditShow = false;
                }
                else
                {
                    canEditShow = true;
                }
            }
        }

        private void SetInfo()
        {
            // If the lookup throws, the flag falls back to "true". The client therefore treats
            // user-defined archives as in use.
            try
            {
                //是否启用了自定义档案
                this.isUADUsed.Value = isUDAEnable().ToString();
            }
            catch
            {
                this.isUADUsed.Value = "true";
            }
        }

        private void InitControls() 
        {
            //添加值来源项
            cctValueFrom.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8026"), "UserInput");
            cctValueFrom.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8011"), "RefDTO");
            cctValueFrom.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8088"), "SysInfo");
            cctValueFrom.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8104"), "RefDTOProp");
            cctValueFrom.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8027"), "Enum");
            // Function is left out of the list for the same style bit that hides the list rows.
            if ((voucherStyle & 2) != 2)
            {
                cctValueFrom.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8103"), "Function");
            }
            cctValueFrom.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8153"), "Custom");

            // The image and attachment sources are offered only for table-type tabs. The
            // comparison ignores case.
            if (type.Equals("TableInfo", StringComparison.CurrentCultureIgnoreCase))
            {
                cctValueFrom.AddItem("图片类型", "ImageAttach");
                cctValueFrom.AddItem("附件类型", "CommonAttach");
            }

            // The value and the caption are both set, so the initial selection shows the UserInput
            // caption with the stored value UserInput; the field type below is set the same way to
            // String.
            cctValueFrom.Value = "UserInput";
            cctValueFrom.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8026");

            //添加类型项
            cctFieldType.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8029"), "String");
            cctFieldType.AddItem(ResourceHelper.GetResourceValue("Voucher", "Voucher8032"), "DateTime");
            cctFieldType.Value = "String";
            cctFieldType.Text = ResourceHelper.GetResourceValue("Voucher", "Voucher8029");

            cctValue.ReadOnly = true;
            cctUseVoucher.ReadOnly = true;
            // A new item starts with a maximum length of 60.
            ctMaxLength.Text = "60";

            // The three text boxes call the client TextChanged function with themselves whenever
            // their content changes.
            ctTitle.Attributes.Add("OnChange", "TextChanged(this)");
            ctDecimalNumber.Attributes.Add("OnChange", "TextChanged(this)");
            ctMaxLength.Attributes.Add("OnChange", "TextChanged(this)");

            // Both checkboxes follow the CanEditShow query value, so "0" locks them.
            ctVisible.Enabled = canEditShow;
            ctAllowNone.Enabled = canEditShow;
        }

        /// <summary>
        /// Returns true only when archives are in use and at least one enabled function (Value "1")
        /// exists outside StdAccount, CS and DocPrint. When archives are unused, the function list
        /// is never read.
        /// </summary>
        private bool isUDAEnable()
        {
            // The initial true is overwritten at once, so the result depends only on the service
            // calls.
            bool isUDAEnable = true;
            isUDAEnable = myUDAService.IsUserDefineArticleUsed();
            if (isUDAEnable != false)
            {
                isUDAEnable = false;
                List<AccInformationDTO> listFunctions = functionEnableService.FindList();
                // Example: functions StdAccount="1" and Sales="0" give false, because the only
                // enabled entry is excluded. Adding Stock="1" gives true, and the loop stops at
                // the first match.
                foreach (AccInformationDTO fun in listFunctions)
                {
                    if (fun.Value == "1" && fun.Name != "StdAccount" && fun.Name != "CS" && fun.Name != "DocPrint")
                    {
                        isUDAEnable = true;
                        break;
                    }
                }
            }
            return isUDAEnable;
        }

        /// <summary>
        /// The item is returned with its Title and FieldName replaced by the next free title and
        /// name from the UI service; all other properties come back as the client sent them.
        /// </summary>
        [AjaxMethod]
        public UserDefineItemInfo GetCurrentDTO(string dtoName, string voucherName,string jsonStr)
        {
            // A jsonStr that does not deserialize to UserDefineItemInfo leaves userInfo null, and
            // the next line throws.
            UserDefineItemInfo userInfo = JsonHelper.AjaxProDeSerialize(jsonStr, typeof(UserDefineItemInfo)) as UserDefineItemInfo;
            // The voucher comes from VoucherHelper here, while the mirrored voucher in
            // AddUserDefItem comes from vouService.
            VoucherInfo voucher= VoucherHelper.getVoucherInfo(voucherName);
            // Both the title and the name are derived from the incoming field name. Overwriting
            // FieldName only after both calls keeps the second call on the original name.
            string nextItemTitle = userDefItemUISvc.GetNextDefItemTitle(voucher, dtoName, userInfo.FieldName);
            string nextItemName = userDefItemUISvc.GetNextDefItemName(voucher, dtoName, userInfo.FieldName);

            userInfo.Title = nextItemTitle;
            userInfo.FieldName = nextItemName;
            return userInfo;
        }

        [AjaxMethod]
        public string AddUserDefItem(string dtoName, string voucherName,string jsonStr,string type,string tabName)
        {
            string resInfo = String.Empty;
            // Deserialization and the voucher lookup run outside the try, so a failure here
            // reaches AjaxPro as an exception rather than as a returned message.
            UserDefineItemInfo userInfo = JsonHelper.AjaxProDeSerialize(jsonStr, typeof(UserDefineItemInfo)) as UserDefineItemInfo;
            VoucherInfo voucher = VoucherHelper.getVoucherInfo(voucherName);
            //处理处置单单子对象和单据DTO的自定义项
            //1、从单据概要中获取GLDOC，GLReferenceDoc正好与处置单单头和单子的DTO名称相反，得以每个一个必要做判断
            //判断得以复杂性，所以特殊处理
            try 
            {
                // Stays null for every voucher other than the paired two, which skips the
                // mirroring step.
                VoucherInfo voucher2 = null;
                // GLDoc and GLReferenceDoc are paired: a field added to either one is mirrored
                // onto the other. Every other voucher gets a single property.
                if (voucher.Name =="GLReferenceDoc" || voucher.Name == "GLDoc")
                {
                    if(voucher.Name == "GLDoc")
                    {
                        voucher2 = vouService.getVoucherInfo("GLReferenceDoc");
                    }else
                    {
                        voucher2 = vouService.getVoucherInfo("GLDoc");
                    }
                }
                // The property on the requested voucher is created first. If this throws, the
                // mirror is never attempted, and the error message is returned.
                userDefItemExtendSvc.CreateDTOProperty(voucher, dtoName, userInfo,true);
                //新增第二个单据的自定义项
                if (voucher2 != null)
                {
                    // The kqType derived here is only used for the mirrored voucher. "TabInfo"
                    // means a header tab, and anything else is treated as a table tab.
                    int kqType = 0;
                    if (type == "TabInfo")
                    {
                        kqType = 1;
                    }else
                    {
                        kqType = 2;
                    }
                    // The DTO name is resolved against voucher2's tables, and the property is
                    // created through voucher2.
                    string voucherDTOName2 = GetVoucherOtherDTOName(voucher2, dtoName, tabName, kqType);
                    // The same deserialized userInfo is passed to both calls, so the mirrored
                    // property gets the same field name, title and settings.
                    userDefItemExtendSvc.CreateDTOProperty(voucher2, voucherDTOName2, userInfo, true);
                }
               
                // A return of "1" means success, and any other string is an exception message. If
                // the mirror fails, the first property has already been created.
                resInfo = "1";
            }
            catch (Exception e) 
            {
                resInfo = e.Message;
            }
            return resInfo;
        }

        /// <summary>
        /// 根据单据对象和DTO名称获取另外单据的DTO名称
        /// </summary>
        /// <param name="voucher"></param>
        /// <param name="dtoName"></param>
        /// <param name="tabName"></param>
        /// <param name="tabType"></param>
        /// <returns></returns>
        private string GetVoucherOtherDTOName(VoucherInfo voucher, string dtoName,string tabName,int tabType)
        {
            //0是指不知道标签类型，按照优先查询顺序为单据主表、单据子表（主键非空并且允许多条记录）、单据子表
            if (tabType == 1) 
            {
                // Resolution order: header tabs (1) always use the voucher's main DTO. Any other
                // value goes on to match a table by tab name, then a Table-type, non-summary table
                // with the same DTO name, then the first such table, and finally the main DTO.
                return voucher.DtoName;
            }

            //按名称匹配
            foreach (TableInfo table in voucher.Tables)
            {
                // The name match ignores TableType and IsSumDetail, so any table sharing the tab
                // name wins, and the first one in Tables order is taken.
                if (tabName == table.Name)
                {
                    return table.DtoName;
                }
            }

            //按照DTO名称匹对
            foreach (TableInfo table in voucher.Tables)
            {
                // Summary-detail tables and non-"Table" types are skipped here and in the next
                // loop.
                if (dtoName == table.DtoName && table.TableType == "Table" && !table.IsSumDetail)
                {
                    // Returns dtoName unchanged; it applies when voucher2 has a plain table built
                    // on the same DTO.
                    return table.DtoName;
                }
            }

            //获取随便一个可以匹配的DTO名称
            foreach (TableInfo table in voucher.Tables)
            {
                if (table.TableType == "Table" && !table.IsSumDetail)
                {
                    // Picks the first qualifying table in the order of voucher.Tables, whatever
                    // its DTO name.
                    return table.DtoName;
                }
            }

            // Reached when no table qualifies, including when Tables is empty, so table tabs then
            // fall back to the main DTO.
            return voucher.DtoName;
        }

        [AjaxMethod]
        public bool IsDateTime(string idDto, string fldName)
        {
            // The service is resolved on each call and cast with as, unlike the static services.
            IUserDefineService service = ServiceFactory.getService() as IUserDefineService;
            // An empty or null id is sent to the service as "0".
            if (string.IsNullOrEmpty(idDto))
            {
                idDto = "0";
            }

            // fldName is passed through unchanged, including null or empty, and the service's
            // answer is returned as is.
            return service.IsDateTime(idDto, fldName);
        }
    }
}
