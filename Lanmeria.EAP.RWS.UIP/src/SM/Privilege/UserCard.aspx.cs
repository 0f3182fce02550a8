/*
 * Serves the card page that adds or edits an account user, plus the Ajax calls its client script
 * makes. Page_Load reads Action, UserID and IsGroup from the query string and resolves the user's
 * group. It then sets up the voucher's label controls for the deployment type and account options.
 * Finally it either binds the stored user (modify) or fills defaults (add), and Page_LoadComplete
 * hands the resulting fields to the client by name. Validators such as CheckHeadQuarters and
 * ValidBeforeUpdateUser, and then SaveCard, each rebuild a UserDTO through ConvertFromVoucher,
 * which reloads the stored user and overlays the posted card fields. The session entry
 * "UpdatedUserDto", written on page load, lets ConvertFromVoucher recover the user ID when a
 * modify post carries none.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.T.ES.Interface;
using Lanmeria.TP.EAP.Cloud.DTO;
using Lanmeria.TP.EAP.Cloud.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Web;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.AA.Interface.UserDefineArticle;
using Ufida.T.BAP.Web;
using Ufida.T.BAP.Web.Base.ObjectInfo;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.FileHandle.DTO;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.NetJoin.Interface;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.EAP.Utils.Security;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.DTO;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Login.Interface;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;
using ToolbarItemInfo = Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{

    /// <summary>
    /// AjaxNamespace puts every [AjaxMethod] member below under the client-side name UserCard;
    /// InitForm registers the type so those proxies are emitted.
    /// </summary>
    [AjaxNamespace("UserCard")]
    public class UserCard : PrivilegePageBase
    {
        /// <summary>
        /// These controls are built in code rather than markup and only join the page when
        /// Page_PreLoad passes them to AddControls; card is also the container the voucher is
        /// rendered into, through DivVoucher.
        /// </summary>
        readonly HtmlHead Head1 = new HtmlHead { ID = "Head1" };
        readonly HtmlInputHidden hidGroupIsWebIsMobile = new HtmlInputHidden { ID = "hidGroupIsWebIsMobile" };
        readonly HtmlGenericControl card = new HtmlGenericControl("div") { ID = "card" };
        readonly HtmlGenericControl divInfo = new HtmlGenericControl("div") { ID = "divInfo" };
        readonly Label lblIntroduction = new Label { ID = "lblIntroduction", Text = "" };
        /// <summary>
        /// Each service is resolved while the page object is constructed; fields using "as" become
        /// null if the returned object lacks the interface, while the direct casts throw
        /// InvalidCastException instead.
        /// </summary>
        IOperationService _IOperationService = ServiceFactory.getService() as IOperationService;
        IAccount accountService = (IAccount)ServiceFactory.getService();

        IMarketingOrganService marketSerivce = (IMarketingOrganService)ServiceFactory.getService();
        IUserDefineArticleService userDefine = (IUserDefineArticleService)ServiceFactory.getService();
        IEnumService ienum = ServiceFactory.getService() as IEnumService;
        /// <summary>
        /// userid, action and the protected strings after them are filled in Page_Load and BindData
        /// and sent to the client under the same names in Page_LoadComplete; isTcAppManager stays
        /// "0" unless BindData finds the edited user among the app managers.
        /// </summary>
        protected string userid = string.Empty;
        protected string action = string.Empty;
        protected string userMobile = string.Empty; //当前被编辑用户手机号码
        protected string userGroupId = string.Empty;//当前被编辑用户组Id
        protected string cloudUserId = string.Empty;//当前被编辑用户者云平台用户Id
        protected string isTcAppManager = "0";//当前被是否为云平台应用管理员
        /// <summary>
        /// udto is the user being edited; LoadDTO replaces it, BindData and Page_Load write into
        /// it, and ConvertFromVoucher returns this same object, so every path works on one shared
        /// instance. group holds the group DTO that InitParameters or LoadUserGroup resolves.
        /// </summary>
        UserDTO udto = new UserDTO();
        UserDTO group = new UserDTO();

        IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();
        /// <summary>
        /// marketDto keeps the last marketing organ looked up, so a later default assignment reuses
        /// whatever an earlier step left here.
        /// </summary>
        MarketingOrganDTO marketDto = new MarketingOrganDTO();

        /// <summary>
        /// dlGroupId is the fallback group used whenever no group is given or the lookup finds
        /// none; masterGroupId is the group whose members IsLastAccountManager counts and whose
        /// changes SaveCard routes through the last-manager checks.
        /// </summary>
        string dlGroupId = "11";
        string masterGroupId = "5";
        IFunctionAuthService functionAuth = (IFunctionAuthService)ServiceFactory.getService();
        IHoldFunctionAuthService iholdFunAuth = (IHoldFunctionAuthService)ServiceFactory.getService();
        /// <summary>
        /// IsGroup keeps the raw query value; InitParameters takes a parameter of the same name, so
        /// the defaults it applies never reach this field or the client copy of it.
        /// </summary>
        protected string IsGroup = String.Empty;
        /// <summary>
        /// The true initial value is overwritten by InitEnableMarket at the start of Page_Load, and
        /// again in CheckUserGroup and ConvertFromVoucher, so each step reads the current setting.
        /// </summary>
        bool isEnabledMarketingOrgan = true;
        IFunctionEnable ifun = (IFunctionEnable)ServiceFactory.getService();
        IAccountOptionService iaccountoption = (IAccountOptionService)ServiceFactory.getService();
        ISMRetailService _iSMRetailService = (ISMRetailService)ServiceFactory.getService();
        ILog log = LogManager.GetLogger("UserCard.aspx");
        /// <summary>
        /// pwd is copied from udto.Password at the end of Page_Load and sent to the client as
        /// "pwd"; UserPasswordChanged compares a posted password with the stored value, so an
        /// echoed value counts as unchanged.
        /// </summary>
        protected string pwd = string.Empty;
        /// <summary>
        /// PartGroupId must be set before InitToolbar and InitVoucher run, because both compare it
        /// with "16" to lock the SaveNew button, most card fields and the group dropdown filter.
        /// </summary>
        string PartGroupId = string.Empty;        //当前用户所属组信息。

        /*
         * 描述:用代码生成控件，原来的平台设计控件不方便与框架控件合并。
         */
        protected override void Page_PreLoad()
        {
            /*
             * Head1是当前页面与手机版相区分的唯一标识
             * if(Head1 != null) 是当前是桌面版，单不能控制手机版所不支持的功能在手机端不出现，所以还需额外定义一个InputHidden以供控制
             */
            AddControls(Head1);
            /*
             * hidGroupIsWebIsMobile组的是否可以登录PC端和手机端
             * 内容：true,false,true//IsWeb,IsMobile,IsDst
             */
            AddControls(hidGroupIsWebIsMobile);
            card.AddStyle("overflow: auto; overflow-x: hidden; overflow-y: auto; width: 410px;  height: 420px;");
            AddControls(card);
            divInfo.Attributes["class"] = "promptlanguage";
            // divInfo is absolutely positioned near the bottom; Page_Load's modify branch shows it
            // only when the Mobile field is locked for cloud login.
            divInfo.AddStyle("width: 140px; float: left;margin-left: 5px; bottom: 10%; position: absolute;");
            AddControls(divInfo);
            lblIntroduction.AddStyle("font-size: 10px;");
            AddControls(lblIntroduction);
        }
        #region 基类PageBase声明的函数方法

        /// <summary>
        /// 在PageLoadContext.AddResult方式的地方添加后台数据到前台
        /// PageLoadContext.AddResult中Id统一规则：
        ///      1、所有在后台C#文件中声明的变量都会被加到statemanage中，在前台脚本中使用：$results['变量名'];
        ///  举例：
        ///      页面加载时通过PageLoadContext.AddResult将后台查询数据传到statemange中，然后在前台脚本通过init函数中的this.getResults();
        ///      获取到查询数据放到html中，这样让页面加载更迅速。
        /// </summary>
        /// <param name="context"></param>
        protected override void Page_LoadComplete(PageLoadContext context)
        {

            // Each value goes in as its own one-item array; the Id is the name the client script
            // reads, and the first Id is a literal expression text whose replacement is the
            // Voucher8012 resource. If Page_Load returned early for a missing user, the later
            // fields still carry their initial values.
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = GetGlobalResourceObject("Voucher","Voucher8012") }
                 });
            // action was already lowered in Page_Load; lowering again keeps the client value
            // lowercase if the field was changed by an Ajax call.
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "action", Text = action.ToLower() }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "userid", Text = userid }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "userMobile", Text = userMobile }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "cloudUserId", Text = cloudUserId }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "userGroupId", Text = userGroupId }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "userIsStop", Text = userIsStop }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "isTcAppManager", Text = isTcAppManager }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "IsGroup", Text = IsGroup }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "isOpenBCRetail", Text = isOpenBCRetail }
                 });
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "pwd", Text = pwd }
                 });
            // IsCloudServer yields the text "true" or "false", so the client receives the
            // deployment check as a string.
            context.AddResults(new ReplaceTextResult[] {
                new ReplaceTextResult(){ Id= "IsCloudServer", Text = IsCloudServer() }
                 });
            base.Page_LoadComplete(context);
        }

        #endregion

        /// <summary>
        /// 作用: 将Card指向当前界面
        /// 用法：点击单据区的引用操作时触发，作用是重新加载当前的单据内容，
        /// </summary>
        protected Control DivVoucher
        {
            // InitVoucher passes this container to VoucherHelper, so the voucher renders inside
            // the scrollable card div.
            get { return card; }
        }
        /// <summary>
        /// voucherHelper stays null until InitVoucher runs, so BindData's SetDTO and the Mobile
        /// lookups in Page_Load depend on InitVoucher having run first.
        /// </summary>
        protected VoucherHelper voucherHelper;
        protected bool userIsStop=false;
        protected bool isOpenBCRetail = false;
        /// <summary>
        /// 后台初始化函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The order matters: the marketing flag must be read before the add branch and
            // InitVoucher use it, PartGroupId before the toolbar and voucher, and InitParameters
            // must set group before the retail check and the add defaults.
            InitEnableMarket();
            #region  参数
            // 获取URL中用户id,用于修改单据
            action = HttpGetter.GetString("Action").ToLower();
            // UserID and IsGroup are not lowered; both are used as given in lookups and in the
            // client copy.
            userid = HttpGetter.GetString("UserID");
            IsGroup = HttpGetter.GetString("IsGroup");
            // 记录当前用户所属组信息
            PartGroupId = GetGroupByUserId(userid);

            InitForm();//最先初始化Page    
            InitParameters(IsGroup, userid);
            // InitVoucher creates voucherHelper and applies every per-field rule before LoadDTO
            // and BindData push data into it.
            InitVoucher();
            InitToolbar();//初始化工具条


            // Both lists are filled by the group service; only groupCodeList is read, to test
            // whether the resolved group's code is one of those listed.
            IGroupService groupService = ServiceFactory.getService() as IGroupService;
            List<string> groupCodeList = new List<string>();
            List<string> otherGroupList = new List<string>();
            groupService.GetCCConcernGroupList(out groupCodeList, out otherGroupList);
            #endregion

            // isOpenBCRetail is asked of the retail service only when the group has that exact
            // name, is flagged IsRetail, or has a listed code; otherwise it stays false for the
            // client.
            if (group.Name == "账套主管组" || group.IsRetail || groupCodeList.Contains(group.Code))   //户组是零售需要控制账套管理权限配置的显示
            {
                isOpenBCRetail = _iSMRetailService.IsOpenCCApp(String.Empty);
            }
            // action was lowered above, so "Modify" or "MODIFY" in the URL also reaches this
            // branch; any other value runs neither branch and only sets pwd.
            if (action == "modify")  //修改
            {
                LoadDTO(userid);
                // LoadDTO sets udto from the lookup, which may be null; then an alert script
                // closes the dialog through the parent's closeModal2, and the early return skips
                // the session write and the pwd assignment.
                if (udto == null || udto.ID == null)
                {
                    String strScript = @"
                <script>
                 void function(){
                    Talert('该用户不存在或已经被删除', 5);
                     clickok = function () {
                       //window.parent.frameElement.modalDialog.modal('hide');
                        window.parent.closeModal2(false);
                    }
                }();
                </script>
                ";
                    // The startup script is keyed "close", so registering it twice on one page
                    // adds it only once.
                    this.Page.ClientScript.RegisterStartupScript(this.Page.ClientScript.GetType(), "close", strScript);
                    return;
                }
                else
                {
                    BindData(udto);
                    var controlInfo = voucherHelper.Voucher.FindLabelControl("Mobile");
                    // Both checks read the logged-in user, not the edited one: the Mobile field is
                    // locked and divInfo shown only when that user has a CloudUserId and the
                    // account's OpenCloudAppState is 1; otherwise the field is explicitly
                    // re-enabled.
                    if (IsCloudAccountLogin() && IsOpenCloudAppState())
                    {
                        divInfo.Visible = true;
                        if (controlInfo != null)
                        {
                            controlInfo.EditReadOnly = true; //用户如果是从云平台以帐号登录，需控制用户不可修改手机号字段
                            controlInfo.Enable = false;
                        }
                    }
                    else
                    {
                        if (controlInfo != null)
                        {
                            controlInfo.EditReadOnly = false;
                            controlInfo.Enable = true;
                        }
                        // After binding, udto is stored in the session as "UpdatedUserDto";
                        // ConvertFromVoucher later reads that entry to recover the ID of a modify
                        // post that has none.
                        divInfo.Visible = false;
                    }
                    //绑定则将转换后的udto放置到session中
                    TPContext.Current.Session["UpdatedUserDto"] = udto;
                    
                }
            }
            else if (action == "add")
            {
                // 营销机构默认值处理
                if (this.isEnabledMarketingOrgan)
                {
                    // With a UserID on an add, the new user copies that user's marketing organ;
                    // without one, the organ with ID 1 is used. Both paths run only when marketing
                    // organs are enabled.
                    var accountUserService = ServiceFactory.getService() as IUserService;
                    if (!string.IsNullOrEmpty(userid))
                    {
                        var user = accountUserService.FindById(userid);
                        if (user != null && user.IdMarketingOrgan != null)
                        {
                            marketDto = marketSerivce.FindById(user.IdMarketingOrgan);
                            udto.SetFieldValue("IdMarketingOrgan", marketDto);
                        }
                    }
                    else //新增用户时默认取总部的营销机构
                    {
                        marketDto = marketSerivce.FindById(1);
                        udto.SetFieldValue("IdMarketingOrgan", marketDto);
                    }
                }
                // The resolved group goes into the GroupDTOs field so the card's group reference
                // shows it.
                udto.SetFieldValue("GroupDTOs", group);
                // For a headquarters user the organ is replaced by the first organ flagged
                // IsHeaderQuaters = 1; if none exists, marketDto keeps the value from the steps
                // above or its empty initial DTO.
                if (udto.IsHeadQuarters)
                {
                    IList list = marketSerivce.FindList("*", "MarketingOrganDTO.IsHeaderQuaters = 1");
                    if (list.Count > 0)
                    {
                        marketDto = list[0] as MarketingOrganDTO;
                    }
                    udto.SetFieldValue("IdMarketingOrgan", marketDto);
                }

                //公有云,天财版，需要重置组的IsWeb与IsMobile
                if (isPublicCloud() || isDedicatedCloud() || isDedicatedCloudHost())
                    hidGroupIsWebIsMobile.Value = String.Format("{0},{1},{2}", group.IsWeb, group.IsMobile, group.IsDst);

                // When the account's cloud app is opened, a new user defaults to the UserType enum
                // item with code "02".
                if (IsOpenCloudAppState()) udto.SetFieldValue("UserType", ienum.GetEnumItembyCode("UserType", "02"));

                // SetDTO pushes the defaults into the voucher before the DTO is stored in the
                // session for ConvertFromVoucher.
                voucherHelper.SetDTO(udto); //转换后的udto放置到session中                
                TPContext.Current.Session["UpdatedUserDto"] = udto;
            }
            // For an add, udto is the freshly created DTO, so pwd carries whatever Password it
            // holds by default.
            pwd = udto.Password;
        }
        #region 私有方法
        /// <summary>
        /// 根据用户Id，获取当前用户所在组信息
        /// </summary>
        /// <param name="userId"></param>
        private string GetGroupByUserId(string userId)
        {
            // Blank IDs return at once without logging. A numeric ID returns the GroupId of the
            // first row of jm.FindUserGroup's table. A non-numeric ID, or a numeric one with no
            // rows, falls through to a warning with the full stack trace and returns "". Example:
            // "abc" logs and returns "".
            if (string.IsNullOrWhiteSpace(userId)) return string.Empty;

            int id = 0;
            if (int.TryParse(userId, out id))
            {
                DataTable dt = jm.FindUserGroup(userId).DataTable;
                if (dt.Rows.Count > 0)
                {
                    // The null-conditional and ?? turn a null cell into ""; a DBNull cell also
                    // ends up as "" because its ToString is empty.
                    return dt.Rows[0]["GroupId"]?.ToString() ?? "";
                }
            }
            // The empty catch keeps a failure while logging from escaping, so the method still
            // returns "".
            try
            {
                var logger = LogManager.GetLogger("获取用户的用户组ID接口");
                StackTrace stackTrace = new StackTrace(true);
                logger.Warn($"GetGroupByUserId方法调用，参数userId：{userId},当前堆栈：{stackTrace.ToString()}");
            }
            catch { }
            return string.Empty;
        }

        /// <summary>
        /// The flag is re-read from functionAuth on each call rather than cached, so every caller
        /// sees the current marketing-organ setting.
        /// </summary>
        private void InitEnableMarket()
        {
            isEnabledMarketingOrgan = functionAuth.IsSetupMarketOrgan();
        }
        /// <summary>
        /// 当前登录账套是否是公有云
        /// </summary>
        /// <returns></returns>
        protected bool isPublicCloud()
        {
            // Public cloud is decided by the runtime deployment type, while the two dedicated
            // checks below use the product line; callers OR all three to mean a cloud deployment.
            bool isCloud = false;
            if ((ServiceFactory.getService() as ISystemRunTime).GetDeploymentType() == TPDeployment.DeploymentType.PublicCloud)
            {
                isCloud = true;
            }
            return isCloud;
        }
        /// <summary>
        /// 当前登录账套是否是专有云
        /// </summary>
        /// <returns></returns>
        protected bool isDedicatedCloud()
        {
            return ServerConstants.GetProductlineType() == TPDeployment.ProductLine.DedicatedCloud;
        }
        protected bool isDedicatedCloudHost()
        {
            return ServerConstants.GetProductlineType() == TPDeployment.ProductLine.DedicatedCloudHost;
        }
        /// <summary>
        /// 初始化Form属性
        /// </summary>
        protected void InitForm()
        {
            // Expires -1, an absolute expiry one second in the past and no-cache make the browser
            // fetch the card fresh each time; registering the type emits the AjaxPro proxies the
            // client script calls.
            this.Page.Title = ResourceHelper.GetResourceValue("Privilege", "UserManager");
            Response.Expires = -1;
            Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
            Response.CacheControl = "no-cache";
            Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(UserCard));
        }

        /// <summary>
        /// The group is chosen in order: the given IsGroup, then the first group row of userid,
        /// then dlGroupId. If the final lookup finds nothing, a placeholder group with dlGroupId,
        /// code "000" and a fixed name is built. Example: IsGroup "" and no rows for the user gives
        /// a lookup of "11".
        /// </summary>
        private void InitParameters(string IsGroup, string userid)
        {
            //传过来的组id为空时。去取当前用户的组信息id。
            if (string.IsNullOrEmpty(IsGroup) && userid != "")
            {
                DataTable dt = jm.FindUserGroup(userid).DataTable;
                if (dt.Rows.Count > 0)
                    IsGroup = Convert.ToString(dt.Rows[0]["GroupId"]);
            }
            // 当获取的用户组id还是为空或者用户组id不存在时，设置成默认组11
            if (string.IsNullOrEmpty(IsGroup))
                IsGroup = dlGroupId;
            group = jn.FindById(IsGroup);
            if (group == null)
            {
                group = new UserDTO();
                group.ID = dlGroupId;
                group.Code = "000";
                group.Name = "--独立用户--";
            }
        }

        /// <summary>
        /// 初始化工具条
        /// </summary>
        protected void InitToolbar()
        {
            // Buttons come from the operation service for bill "SYS0501"; the "as" cast yields
            // null when the service returns something other than a List, and then the toolbar is
            // created with no items.
            string strBillId = "SYS0501";
            List<ToolButtonInfo> list = _IOperationService.GetButtons(strBillId, 1, false) as List<ToolButtonInfo>;
            CustomItemUiFunction item = new CustomItemUiFunction();
            if (list != null && list.Count > 0)
            {
                foreach (ToolButtonInfo tb in list)
                {
                    ToolbarItemInfo info = new ToolbarItemInfo();

                    // Only SaveNew is disabled, and only when the URL user's group is "16"; the
                    // name comparison ignores case, and every other button stays enabled and
                    // visible.
                    if (string.Compare(tb.Name, "SaveNew", true) == 0 && string.Compare(PartGroupId, "16", true) == 0)
                    {
                        info.Enable = false;
                    }
                    else
                    {
                        info.Enable = true;
                    }
                    info.HasEvent = true;
                    // Each button's Id is the service's button name, so the client handler
                    // OnToolerClickedHander dispatches on those names.
                    info.Id = tb.Name;
                    info.Text = tb.Title;
                    info.Visible = true;
                    item.AddItem(info);
                }
            }

            string script = item.GetScript();

            //container当前页上面按钮的显示。（OnToolerClickedHander）按钮事件绑定，（）里的是当前按钮的配置属性
            string resultScript = "$T.Bap.UI.Toolbar.Create('toolbarContainer','OnToolerClickedHander',{0});";
            // The item script is inserted as the third argument of the client toolbar factory, and
            // the call is registered under key "__toolbar" with script tags added.
            resultScript = string.Format(resultScript, script);
            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "__toolbar", resultScript, true);
        }

        /// <summary>
        /// Only when the URL user's group is "16" does this change a control: code and isstoped
        /// stay editable, and every other field is disabled and read-only on add. For any other
        /// group the control is left as configured.
        /// </summary>
        private void SetLabelControlInfoReadOnly(LabelControlInfo lcinfo)
        {
            //判断当前用户所属组是否为组16
            if (string.Compare(PartGroupId, "16", true) == 0)
            {

                List<string> listFiled = new List<string>() { "code", "isstoped" };

                if (listFiled.Contains(lcinfo.FieldName.ToLower()))
                {
                    lcinfo.Enable = true;
                    lcinfo.AddReadOnly = false;
                }
                else
                {
                    lcinfo.Enable = false;
                    lcinfo.AddReadOnly = true;
                }
            }
        }
        /// <summary>
        /// The voucher definition "User" is loaded into the card. Each label control then gets its
        /// rules in turn, and later lookups by name adjust single fields before the voucher is
        /// loaded.
        /// </summary>
        private void InitVoucher()
        {
            voucherHelper = new VoucherHelper(DivVoucher, "User");
            VoucherInfo voucherInfo = voucherHelper.Voucher;

            IList<LabelControlInfo> dr = voucherInfo.LabelControls;
            bool IsPublicCloud = isPublicCloud(); //公有云
            bool isDedicatedCloud = this.isDedicatedCloud();
            bool isDedicatedCloudHost = this.isDedicatedCloudHost();
            foreach (LabelControlInfo lci in dr)
            {
                SetLabelControlInfoReadOnly(lci);

                // Matching is by substring of the lowered field name, so "Password" and
                // "Password2" both get the max-length hint, for example "可录入20个字符" for MaxLength
                // 20.
                if (lci.FieldName.ToLower().IndexOf("password") != -1)
                {
                    lci.SetFieldValue("FormatTitle", "可录入" + lci.MaxLength + "个字符");
                }


                // Any field name containing "code", such as "Code" or "IdCode", routes both
                // reference events to the client function CodeChanged.
                if (lci.FieldName.ToLower().IndexOf("code") != -1)
                {
                    lci.SetFieldValue("OnRefClicked", "CodeChanged");
                    lci.SetFieldValue("OnRefChanged", "CodeChanged");
                }

                if (lci.FieldName.ToLower().IndexOf("usertype") != -1)
                {
                    lci.SetFieldValue("OnRefChanged", "onUserTypeChange");

                    // The three flags are plain booleans already computed, so the
                    // non-short-circuit | gives the same result as ||. In cloud deployments the
                    // user type is fixed on add and edit; BindData may re-enable it.
                    if (IsPublicCloud | isDedicatedCloud | isDedicatedCloudHost)
                    {
                        lci.Enable = false;
                        lci.AddReadOnly = true;
                        lci.EditReadOnly = true;
                    }
                }
                //增加移动端登录权限
                if (!IsPublicCloud  && !isDedicatedCloud && !isDedicatedCloudHost)    //@专有云客户可以控制互联网端，和移动端登录权限
                {
                    if (lci.Name.Equals("IsWeb", StringComparison.CurrentCultureIgnoreCase) || lci.Name.Equals("IsMobile", StringComparison.CurrentCultureIgnoreCase))
                    {
                        lci.Visible = false;
                    }
                }

                //IsDst 字段的显示控制
                if (lci.Name.Equals("IsDst", StringComparison.CurrentCultureIgnoreCase))
                {
                    //如果是云环境
                    if (IsPublicCloud | isDedicatedCloud | isDedicatedCloudHost)
                    {
                        AccInformationDTO amOld = iaccountoption.GetAccountInfo("DSTTWO");
                        AccInformationDTO amNew = iaccountoption.GetAccountInfo("DSTNEWOpen");
                        //都未开启就隐藏
                        if (amOld.Value != "1" && amNew.Value != "1")
                        {
                            lci.Visible = false;
                        }
                    }
                    //否则属于本地环境
                    else
                    {
                        AccInformationDTO am = iaccountoption.GetAccountInfo("DSTNEWOpen");
                        if (am.Value != "1")
                        {
                            lci.Visible = false;
                        }
                    }
                }

                // On the BoardFinance edition the IsBoard field is hidden regardless of
                // deployment.
                if (ServerConstants.GetEditionType() == SpecialEditionType.BoardFinance && lci.Name.Equals("IsBoard", StringComparison.CurrentCultureIgnoreCase))
                {
                    lci.Visible = false;
                }
            }

            foreach (var webCtrl in voucherInfo.WebControls)
            {
                // Outside cloud deployments the TabHead1_PromptInfo text is cleared entirely.
                if (!IsPublicCloud && !isDedicatedCloud && !isDedicatedCloudHost && webCtrl.Name.Equals("TabHead1_PromptInfo", StringComparison.CurrentCultureIgnoreCase))
                {
                    webCtrl.Text = string.Empty;
                }
                if ((IsPublicCloud | isDedicatedCloud | isDedicatedCloudHost) && webCtrl.Name.Equals("TabHead1_PromptInfo", StringComparison.CurrentCultureIgnoreCase))
                {
                    AccInformationDTO amOld = iaccountoption.GetAccountInfo("DSTTWO");
                    AccInformationDTO amNew = iaccountoption.GetAccountInfo("DSTNEWOpen");
                    //都未开启时选项被隐藏，所以提示字符串也要截掉对应的那段
                    if (amOld.Value != "1" && amNew.Value != "1" && webCtrl.Text.IndexOf("4") >= 0)
                    {
                        // The text from the first "3" up to the first "4" is dropped, and in the
                        // rest every "4" becomes "3" and every "5" becomes "4". Example:
                        // "1a2b3c4d5e" becomes "1a2b" + "3d4e" = "1a2b3d4e".
                        webCtrl.Text = webCtrl.Text.Substring(0, webCtrl.Text.IndexOf("3")) + webCtrl.Text.Substring(webCtrl.Text.IndexOf("4")).Replace("4", "3").Replace("5", "4");
                    }
                }

            }
            LabelControlInfo LCIrefCode = voucherHelper.Voucher.FindLabelControl("Code");
            if (LCIrefCode != null)
            {
                // OpenCheck is turned off on the Code reference so the card does not validate it
                // on open.
                LCIrefCode.SetFieldValue("OpenCheck", false);
            }
            //Rest LabelControlInfo 变量GroupDTOs
            LabelControlInfo lciRef = voucherHelper.Voucher.FindLabelControl("GroupDTOs");
            if (lciRef != null)
            {
                lciRef.SetFieldValue("AllowColumnSet", false);
                lciRef.SetFieldValue("AllowEditColumn", false);
                lciRef.SetFieldValue("AllowAdd", false);

                // Group "16" users may pick any non-system ActorType=1 group, or dlGroupId; SQL
                // binds AND before OR, so dlGroupId is allowed even though it is not a plain
                // group. Others get " (IsSystem=0 and ActorType=1 and id!='16') or (id='11')",
                // which excludes group "16".
                if (string.Compare(PartGroupId, "16", true) == 0)
                {
                    //ActorType是1代表用户组
                    lciRef.DropDownWhere = " ActorType=1 and IsSystem=0 or (id='" + dlGroupId + "')";
                }
                else
                {
                    lciRef.DropDownWhere = " (IsSystem=0 and ActorType=1 and id!='16') or (id='" + dlGroupId + "')";
                }
            }
            //营销机构的相关设置
            LabelControlInfo Marketing = voucherHelper.Voucher.FindLabelControl("IdMarketingOrgan");
            if (Marketing != null)
            {
                Marketing.SetFieldValue("AllowColumnSet", false);
                Marketing.SetFieldValue("AllowEditColumn", false);
                Marketing.SetFieldValue("AllowAdd", false);
                // The marketing organ field shows only when organs are enabled, and its dropdown
                // lists only organs with disabled=0.
                Marketing.Visible = this.isEnabledMarketingOrgan;
                Marketing.DropDownWhere = "MarketingOrganDTO.disabled=0";

            }
            LabelControlInfo lciName = voucherHelper.Voucher.FindLabelControl("Name");
            if (lciName != null)
            {
                // Name may be left empty; SaveCard only checks Name for a quote character.
                lciName.AllowNone = true;
            }

            //如果加目标产品是云开通
            if (IsOpenCloudAppState())
            {
                //登录密码
                LabelControlInfo Password = voucherHelper.Voucher.FindLabelControl("Password");
                // When the account's cloud app is opened, both password fields are hidden;
                // ConvertFromVoucher then builds a password itself when none is posted.
                if (Password != null)
                {
                    Password.Visible = false;
                }
                //密码验证
                LabelControlInfo Password2 = voucherHelper.Voucher.FindLabelControl("Password2");
                if (Password2 != null)
                {
                    Password2.Visible = false;
                }
            }

            //CLOUD账套
            if (IsOpenCloudAppState())
            {
                //帐套启用日期
                IsSetupAccount();
            }

            LabelControlInfo mobileControl = voucherHelper.Voucher.FindLabelControl("Mobile");
            if (mobileControl != null)
            {
                mobileControl.Title = "手机号：";
                // Mobile becomes required only when the cloud app is opened; clearing Format
                // removes any input mask the voucher definition carried.
                if (IsOpenCloudAppState())
                {
                    mobileControl.AllowNone = false;
                }
                mobileControl.Format = "";
            }

            LabelControlInfo EmailControl = voucherHelper.Voucher.FindLabelControl("email");
            if (EmailControl != null)
            {
                // Email is hidden in every case, so email values reach the server only from the
                // stored user.
                EmailControl.Visible = false;
            }

            LabelControlInfo userTypeControl = voucherHelper.Voucher.FindLabelControl("UserType");
            if (userTypeControl != null)
            {
                // UserType loads its items automatically and cannot be edited as a list. The
                // voucher is loaded right after these settings, so every control rule above has to
                // be in place first.
                userTypeControl.SetFieldValue("AutoLoadData", true);
                userTypeControl.SetFieldValue("AllowEdit", false);

            }
            //每次进入页面都要刷新单据
            voucherHelper.LoadVoucher();
        }


        #region 云平台相关检查功能
        /// <summary>
        /// 当前用户是否通过云平台登录.
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsCloudAccountLogin()
        {
            // This looks at the logged-in user in the context, not the card's user: any non-empty
            // CloudUserId counts as cloud login, and a missing or non-UserInfo user gives false.
            UserInfo user = TPContext.Current.User as UserInfo;
            //只要此人有云平台ID，就认为帐号具备云登录的源
            if (user != null && !string.IsNullOrEmpty(user.CloudUserId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 当前登陆账套是否开通
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsOpenCloudAppState()
        {
            // Only an OpenCloudAppState of exactly 1 counts as opened; a missing user or any other
            // value returns false.
            UserInfo user = TPContext.Current.User as UserInfo;
            if (user != null && user.OpenCloudAppState == 1) { return true; }
            return false;
        }

        /// <summary>
        /// 账套完成优化升级启用检查
        /// </summary>
        /// <returns></returns>
        private bool IsSetupAccount()
        {
            // The account counts as upgraded when the PreupgradeVersionNo option exists and has a
            // non-empty value.
            IAccountOptionService sv = ServiceFactory.getService() as IAccountOptionService;
            AccInformationDTO dto = sv.GetAccountInfo("", "PreupgradeVersionNo");
            if (dto != null && !String.IsNullOrEmpty(dto.Value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 当前账套所在网络无法通讯判断
        /// </summary>
        /// <returns></returns>
        private bool IsNetJoin()
        {
            // The result is whatever CheckNetWork reports from the net-join reporter.
            INetJoinIPReporter reporter = ServiceFactory.getService() as INetJoinIPReporter;
            return reporter.CheckNetWork();
        }

        #endregion 云平台相关检查功能
        #region 功能函数
        private void LoadDTO(string uid)
        {
            // IsGalvorioSys is read before the user is loaded; it depends only on the logged-in
            // user.
            String isGalvorioSys = IsGalvorioSys();
            udto = jm.FindById(uid);
            // A null lookup leaves udto null and group unchanged, which Page_Load treats as a
            // missing user.
            if (udto == null) return;
            // When IsGalvorioSys is "1" and the user has neither mobile nor email, the account
            // Name stands in as Mobile.
            if (isGalvorioSys == "1" && string.IsNullOrWhiteSpace(udto.Mobile) && string.IsNullOrWhiteSpace(udto.Email))
            {
                udto.Mobile = udto.Name;
            }

            // LoadUserGroup replaces the page's group with this user's stored group, so group
            // reflects the state before any save.
            LoadUserGroup(uid);

            // 云平台加入标示
            int joinCloudFlag = (ServiceFactory.getService() as ICloudService).CheckJoinedCloudOrg(udto);

            //当非云平台用户时强制将用户类型改为本地用户，每次进入时均刷新用户类型（非云平台除外）
            if (joinCloudFlag != 1 &&
                joinCloudFlag != -1)
            {
                EnumItem localEnum = ienum.GetEnumItembyCode("UserType", "01");
                udto.IdUserType = Convert.ToInt32(localEnum.Id);
            }
        }
        private void LoadUserGroup(string uid)
        {
            // The first row's GroupId wins when the user has several rows; with no rows the group
            // falls back to dlGroupId.
            DataTable dt = jm.FindUserGroup(uid).DataTable;
            string groupId = string.Empty;
            if (dt.Rows.Count > 0)
            {
                groupId = Convert.ToString(dt.Rows[0]["GroupId"]);
                group = jn.FindById(groupId);
                return;
            }
            group = jn.FindById(dlGroupId);
        }

        /// <summary>
        /// Page_Load passes udto itself, so the writes to dto and udto below touch one object
        /// there. Code, Name and ID are normalized from field values, with a missing or empty name
        /// turned into "".
        /// </summary>
        private void BindData(DTO dto)
        {
            if (dto != null)
            {
                dto.Code = dto.GetFieldValue("Code").ToString();
                object objName = dto.GetFieldValue("name");
                if (objName != null && objName.ToString() != string.Empty)
                {
                    dto.Name = objName.ToString();
                }
                else
                {
                    dto.Name = string.Empty;
                }

                dto.ID = dto.GetFieldValue("id");

                // GroupDTOs takes the group LoadUserGroup just resolved, so the card shows the
                // stored group.
                udto.SetFieldValue("GroupDTOs", group);

                //营销机构的赋值
                object objMarketing = dto.GetFieldValue("IdMarketingOrgan");
                // The stored organ id is resolved to a full MarketingOrganDTO so the reference
                // field can show it; an empty id leaves the field as loaded.
                if (objMarketing != null && objMarketing.ToString() != string.Empty)
                {
                    marketDto = marketSerivce.FindById(objMarketing.ToString());
                    udto.SetFieldValue("IdMarketingOrgan", marketDto);
                }

                // With no mobile number the email is shown in the Mobile field, so userMobile sent
                // to the client may hold an email address.
                if (string.IsNullOrEmpty(udto.Mobile)) //当手机号字段为空时
                {
                    udto.Mobile = udto.Email;
                }

                EnumItem useTypeEm = null;
                // The enum item is looked up only for a positive IdUserType; otherwise useTypeEm
                // stays null, which the checks below treat as not type "02".
                if (udto.IdUserType > 0)
                {
                    useTypeEm = ienum.getEnumItem(udto.IdUserType.ToString());
                    udto.SetFieldValue("UserType", useTypeEm);
                }


                // SetDTO runs after all field adjustments so the voucher displays the normalized
                // values.
                voucherHelper.SetDTO(dto);

                if (isPublicCloud() || isDedicatedCloud() || isDedicatedCloudHost())
                {
                    //非OA账号类型将账号类型设置为可编辑
                    if (useTypeEm == null || useTypeEm.Code != "02")
                    {
                        var userTypeControl = voucherHelper.Voucher.FindLabelControl("UserType");
                        if (userTypeControl != null)
                        {
                            userTypeControl.Enable = true;
                            userTypeControl.AddReadOnly = false;
                            userTypeControl.EditReadOnly = false;
                        }
                    }

                }

                // These fields feed Page_LoadComplete: mobile, group id, stopped state and cloud
                // id of the edited user.
                this.userMobile = udto.Mobile;
                //绑定当前被编辑用户组Id
                this.userGroupId = Convert.ToString(group.ID);
                //当前用户是否被停用
                this.userIsStop = udto.IsStoped;
                this.cloudUserId = udto.CloudUserId;

                //当是云平台时需要判断当前用户是否是云平台应用管理员
                if ("5".Equals(this.userGroupId) && useTypeEm != null && useTypeEm.Code == "02")
                {
                    ICloudService cloudSv = ServiceFactory.getService() as ICloudService;
                    //获取当前登录用户组织Id
                    string orgId = (TPContext.Current.User as UserInfo).OrgId;
                    if (cloudSv.IsInAppManagers(udto.CloudUserId, orgId))
                    {
                        this.isTcAppManager = "1";
                    }
                    else
                    {
                        this.isTcAppManager = "0";
                    }
                }
            }
        }

        /// <summary>
        /// 检查用户名是否重名
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private bool CheckReUserExist(string userName)
        {
            // True as soon as the name lookup returns at least one row.
            bool ifExist = false;
            UFTable dts = jm.GetUserByName(userName);
            if (dts.Count > 0)
            {
                ifExist = true;
            }
            return ifExist;
        }
        /// <summary>
        /// 检查用户名是否重名-DTO 冻结状态
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private bool CheckReUserExist(UserDTO dto)
        {
            // The name lookup runs only when Mobile or Email is set; with neither, the empty table
            // gives false. Rows with this user's own id are ignored, so one matching row that is
            // the user itself also gives false.
            UFTable dt = new UFTable();
            if (!string.IsNullOrEmpty(dto.Mobile))
            {
                dt = jm.GetUserByName(dto.Name);
            }
            else if (!string.IsNullOrEmpty(dto.Email))
            {
                dt = jm.GetUserByName(dto.Name);
            }
            if (dt.Count > 0)
            {
                int dtNum = 0;
                foreach (DataRow dr in dt.DataTable.Rows)
                {
                    if (!(dr["id"].ToString().Equals(dto.ID.ToString())))
                    {
                        dtNum = dtNum + 1;
                    }
                }
                if (dtNum > 0)
                {
                    return true;
                }
                else //没有记录时，要返回false, 否则修改报‘用户名已存在’错误
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 停用前通过手工逐个检查是否存在审核驳回记录，如果存在，提醒用户
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string StopedBeforeChecked(string userId)
        {
            // A non-empty result is the Error005 resource text, returned when the user still has
            // unhandled workflow tasks; an empty string means stopping can proceed.
            bool isExists = (ServiceFactory.getService() as IWFAuditService).CheckHasUnHandledWFTasksByUserID(userId);

            return isExists ? GetGlobalResourceObject("Privilege", "Error005") : "";
        }

        /// <summary>
        /// 卡片转DTO后调用此方法加以验证，判断用户是否可以被引用。如不可弹出提示并不可保存
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string CheckUserRef(DTO dto)
        {
            // Only modify posts are checked. ConvertFromVoucher runs for its effect on udto and
            // group. The posted IdIdMarketingOrgan is compared, ignoring case, with the stored
            // organ; "1" comes back only when they differ (or the stored user is missing) and
            // jm.CheckUserRefed reports references. Example: stored 2, posted 3, referenced gives
            // "1".
            action = dto.GetFieldValue("action").ToString();
            if (action.ToLower() == "modify")
            {
                ConvertFromVoucher(dto);

                if (dto.GetFieldValue("IdIdMarketingOrgan") == null)
                {
                    return "";
                }
                else
                {
                    UserDTO userDto = jm.FindById(dto.ID.ToString());
                    if (userDto == null || !userDto.IdMarketingOrgan.ToString().Equals(dto.GetFieldValue("IdIdMarketingOrgan").ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        string[] tsRefInfoArr = null;
                        if (jm.CheckUserRefed(dto.ID.ToString(), tsRefInfoArr))
                        {
                            return "1";        //user被引用，返回1，使调用此方法的js显示引用表
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 卡片转DTO后调用此方法加以验证，保存前调用，且保存前先判断用户是否可以被引用，如不可弹出提示并不可保存，改为先判断是否可被引用，如可被引用，再判断此方法
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string ValidBeforeUpdateUser(DTO dto)
        {
            // An empty return lets the save continue; a non-empty one asks the user to confirm a
            // workflow auditing gap.
            IWFAuditService wfsv = (IWFAuditService)ServiceFactory.getService();
            UserDTO afterupdateDto = ConvertFromVoucher(dto);
            UserDTO orginDto = jm.FindById(dto.ID.ToString());
            string message = string.Empty;
            // Without a person id, the person is looked up by PersonName with quotes doubled
            // inside the filter, and the first match's ID is used; no match leaves IdPerson empty.
            if (afterupdateDto.IdPerson == null || (afterupdateDto.IdPerson != null && string.IsNullOrEmpty(afterupdateDto.IdPerson.ToString())))
            {
                IList list = (ServiceFactory.getService() as IPersonService).FindList("name='" + (afterupdateDto.PersonName ?? string.Empty).Replace("'", "''") + "'");
                PersonDTO personDto = null;
                if (list != null && list.Count > 0)
                {
                    personDto = list[0] as PersonDTO;
                }
                if (personDto != null)
                {
                    afterupdateDto.IdPerson = personDto.ID;
                }
            }

            // The workflow service is consulted only when the person id differs from the stored
            // one; its non-empty reply is wrapped into the confirmation message below.
            if (!object.Equals(afterupdateDto.IdPerson, orginDto.IdPerson))
            {
                message = wfsv.UpdateUser(Convert.ToString(afterupdateDto.ID), afterupdateDto.IdPerson);
            }
            if (!string.IsNullOrWhiteSpace(message))
            {
                message = string.Format("变更操作员对应员工后，将出现{0}无人审核问题，请确认是否继续", message);
                return message;
            }

            return message;
        }

        /// <summary>
        /// 判断修改后的手机号码是否已存在云平台用户
        /// </summary>
        /// <param name="newMobile"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool CheckCloudUser(string newMobile)
        {
            // The mobile number is passed with false as the third argument; the found cloud user
            // is not used here, only the boolean answer.
            bool retVal = false;

            ICloudService cloudService = ServiceFactory.getService() as ICloudService;

            CloudUserDTO cloudUserDto = null;

            try
            {
                retVal = cloudService.HasCloudUser(newMobile, ref cloudUserDto, false);
            }
            catch (Exception e)
            {
                throw e;
            }

            return retVal;
        }

        /// <summary>
        /// 通过手机号获取当前帐套账套用户数量
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        [AjaxMethod]
        public int GetAccCountByMobile(string mobile)
        {
            // Without an opened cloud app or an OrgId the count is 0. Otherwise the service count
            // for the mobile plus one is returned, and an empty mobile gives 1. Example: the
            // service reports 2, so 3 is returned.
            int count = 0;
            UserInfo info = TPContext.Current.User as UserInfo;
            if (info.OpenCloudAppState == 0 || string.IsNullOrEmpty(info.OrgId))
            {
                return count;
            }
            else
            {
                if (!string.IsNullOrEmpty(mobile))
                {
                    IUserService ius = ServiceFactory.getService() as IUserService;
                    count = ius.GetAccCountByUserMobile(mobile);
                }

                return count + 1;
            }


        }

        /// <summary>
        /// 解绑操作员对应的云平台账号
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string UnbindSpace(string uid)
        {
            // Returns "1" when SSORemoveAssociateForEsn succeeds for the user id and "0"
            // otherwise, as text for the client.
            ILogin loginService = ServiceFactory.getService() as ILogin;

            if (!loginService.SSORemoveAssociateForEsn(uid))
            {
                return "0";
            }
            return "1";
        }

        /// <summary>
        /// 判断当前用户是否有用户组
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string CheckUserGroup(DTO dto)
        {
            // With marketing organs disabled it returns "" before reading the posted action or
            // converting the card.
            InitEnableMarket();
            if (!this.isEnabledMarketingOrgan)
            {
                return "";
            }
            action = dto.GetFieldValue("action").ToString();
            UserDTO afterupdateDto = ConvertFromVoucher(dto);
            if (action.ToLower() == "modify")
            {
                if (afterupdateDto.Idgroup == null)
                {
                    return "";
                }
                else
                {
                    UserDTO orginDto = jm.FindById(afterupdateDto.ID.ToString());
                    if (orginDto == null || orginDto.ID == null)
                    {
                        return "";
                    }
                    else
                    {
                        int fcount = jm.FindGroupObjects(orginDto.ID.ToString()).Count;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// Validates the organ choice before saving. When marketing organs are enabled, an absent
        /// IdMarketingOrgan field returns the required-organ message. On modify, it blocks a change
        /// from an organ whose IsHeaderQuaters prints "True" to one that prints "False".
        /// bool.ToString gives "True" and "False", which these string comparisons rely on.
        /// </summary>
        [AjaxMethod]
        public string CheckHeadQuarters(DTO dto)
        {
            action = dto.GetFieldValue("action").ToString();

            UserDTO afterupdateDto = ConvertFromVoucher(dto);

            if (afterupdateDto.EnabledMarketingOrganId && dto.GetFieldValue("IdMarketingOrgan") == null)
            {
                return "营销机构不能为空！";
            }
            if (action.ToLower() == "modify")
            {
                // ConvertFromVoucher defaults an empty organ to the first headquarters organ, so
                // this null case occurs only when no headquarters organ exists.
                if (afterupdateDto.IdMarketingOrgan == null)
                {
                    return "";
                }
                else
                {
                    //获取非编辑前的数据
                    UserDTO orginDto = jm.FindById(afterupdateDto.ID.ToString());
                    if (orginDto.IdMarketingOrgan == null)
                    {
                        return "";
                    }
                    else
                    {
                        DTO orginOrganDto = userDefine.GetInstanceById("MarketingOrganDTO", orginDto.IdMarketingOrgan);
                        if (orginOrganDto != null && orginOrganDto.GetFieldValue("IsHeaderQuaters").ToString() == "True")
                        {
                            DTO afterOrganDto = userDefine.GetInstanceById("MarketingOrganDTO", afterupdateDto.IdMarketingOrgan);
                            if (afterOrganDto != null && afterOrganDto.GetFieldValue("IsHeaderQuaters").ToString() == "False")
                            {
                                //不允许从总部变更到分部
                                return GetGlobalResourceObject("Privilege", "Error000");
                            }
                        }
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// 是否是email
        /// </summary>
        /// <param name="sEmail"></param>
        /// <returns></returns>
        public bool IsEmail(String sEmail)
        {
            return Regex.IsMatch(sEmail,
                @"^([/w-/.]+)@((/[[0-9]{1,3}/.[0-9] " +
                @"{1,3}/.[0-9]{1,3}/.)|(([/w-]+/.)+))([a-zA-Z]{2," +
                @"4}|[0-9]{1,3})(/)?]$");
        }

        /// <summary>
        /// Returns "1" when the retail app is open and its opening user's userName equals the
        /// posted Name or Mobile; a missing field is compared as "".
        /// </summary>
        [AjaxMethod]
        public string IsOpenAppUser(DTO dto)
        {
            ISMRetailService sv = ServiceFactory.getService() as ISMRetailService;
            if (sv.IsOpenCCApp(String.Empty))
            {
                String userName = string.Empty;
                String mobile = string.Empty;
                if (dto.GetFieldValue("Name") != null) { userName = dto.GetFieldValue("Name").ToString(); }
                if (dto.GetFieldValue("Mobile") != null) { mobile = dto.GetFieldValue("Mobile").ToString(); }
                OpenAppUser appUser = sv.GetOpenUser();
                if (appUser.userName == userName || appUser.userName == mobile)
                {
                    return "1";         // 编码与开立账套账用户冲突
                }
            }
            return "0";
        }

        /// <summary>
        /// The open-app list is returned exactly as the retail service formats it.
        /// </summary>
        [AjaxMethod]
        public String GetOpenApps()
        {
            ISMRetailService sv = ServiceFactory.getService() as ISMRetailService;
            return sv.GetOpenApps(string.Empty);
        }

        [AjaxMethod]
        public bool IsOpenCCApps()
        {
            ISMRetailService sv = ServiceFactory.getService() as ISMRetailService;
            return sv.IsOpenCCApp(string.Empty);
        }

        /// <summary>
        /// The answer is the text "1" when the logged-in user's SyncCIA is true and "0" otherwise;
        /// LoadDTO and SaveCard compare against "1".
        /// </summary>
        [AjaxMethod]
        public String IsGalvorioSys()
        {
            if ((TPContext.Current.User as UserInfo).SyncCIA == true)
            {
                return "1";
            }
            return "0";
        }

        /// <summary>
        /// 卡片转DTO后，点按钮提交到后台
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string SaveCard(DTO dto)
        {
            // Only account administrators may save; others get a SessionException. The posted card
            // is converted, then field rules and organ/group rules run in order and the first
            // failure is returned as text. Only the text "success" triggers Saved and the data
            // sync.
            if (!(TPContext.Current.User as UserInfo).IsAccountAdmin)
            {
                throw new SessionException();
            }
            string message = string.Empty;

            action = dto.GetFieldValue("action").ToString();

            UserDTO afterupdateDto = ConvertFromVoucher(dto);


            // Memo may hold at most 50 characters; the Error008 template receives 50 as its
            // placeholder value.
            if (afterupdateDto.Memo != null && afterupdateDto.Memo.Length > 50)
            {
                message = ResourceHelper.GetResourceValue("Privilege", "Error008");
                return string.Format(message, 50);
            }
            if (afterupdateDto.Memo != null && afterupdateDto.Memo.Contains("'"))
            {
                // 备注中不能包含非法字符'',
                return "备注包含非法字符“'”";
            }

            // Code was rebuilt from PersionName in ConvertFromVoucher, so this catches a card with
            // no person name.
            if (string.IsNullOrEmpty(afterupdateDto.Code))
            {
                message = ResourceHelper.GetResourceValue("Privilege", "Error009");
                return message;
            }

            if (!string.IsNullOrEmpty(afterupdateDto.Name) && afterupdateDto.Name.Contains("'"))
            {
                return "账号包含非法字符“'”";
            }

            // The 30-character limit applies to the trimmed person name held in Code.
            if (!string.IsNullOrEmpty(afterupdateDto.Code) && afterupdateDto.Code.Length > 30)
            {
                message = ResourceHelper.GetResourceValue("Privilege", "Error012");
                return string.Format(message, 30);
            }
            // A Code of only spaces passes the empty check above but fails here. Example: "   "
            // minus its spaces has length 0, so CantSpecialChar is returned.
            if (afterupdateDto.Code != null && afterupdateDto.Code.Replace(" ", "").Length == 0)
            {
                message = ResourceHelper.GetResourceValue("Privilege", "CantSpecialChar");
                return message;
            }

            if (afterupdateDto.Code != null && afterupdateDto.Code.Contains("'"))
            {
                // 用户姓名中不能包含非法字符'',
                return "姓名包含非法字符“'”";
            }
            if (!string.IsNullOrEmpty(afterupdateDto.Email) && afterupdateDto.Email.Length > 100)
            {
                message = ResourceHelper.GetResourceValue("Privilege", "Error013");
                return string.Format(message, "100");
            }

            // The raw posted password is limited to 50 characters before encryption; the next
            // check applies the same limit to the value stored in the DTO.
            if (dto.GetFieldValue("password") != null && dto.GetFieldValue("password").ToString().Length > 50)
            {
                message = ResourceHelper.GetResourceValue("Privilege", "Error014");
                return string.Format(message, 50);
            }
            if (!string.IsNullOrEmpty(afterupdateDto.Password) && afterupdateDto.Password.Length > 50)
            {
                message = ResourceHelper.GetResourceValue("Privilege", "Error014");
                return string.Format(message, 50);
            }
            //营销机构不能为空
            if (afterupdateDto.IdMarketingOrgan == null)
            {
                message = ResourceHelper.GetResourceValue("Privilege", "Commom002");
                return message;
            }
            // organDto is resolved once and reused by all organ/group rules below; a missing organ
            // only fails when a group is also posted.
            DTO organDto = userDefine.GetInstanceById("MarketingOrganDTO", afterupdateDto.IdMarketingOrgan);
            if (afterupdateDto.Idgroup != null)
            {
                UserDTO groupDto = jn.FindById(afterupdateDto.Idgroup.ToString());
                if (!afterupdateDto.EnabledMarketingOrganId)
                {
                    groupDto.IsHeadQuarters = true;   //适应营销建立前的数据不刷视图的情况
                }
                if (organDto == null)
                {
                    message = ResourceHelper.GetResourceValue("Privilege", "Commom002");
                    return message;
                }
                // A user in masterGroupId must belong to a headquarters organ, otherwise Commom005
                // is returned.
                if (groupDto.ID.ToString().Equals(masterGroupId, StringComparison.CurrentCultureIgnoreCase) && organDto.GetFieldValue("IsHeaderQuaters").ToString() == "False")
                {
                    message = ResourceHelper.GetResourceValue("Privilege", "Commom005");
                    return message;
                }
                // With organs enabled and a group other than dlGroupId, the group and organ must
                // agree: a headquarters group with a non-headquarters organ gives Commom003, and a
                // non-headquarters group with a headquarters organ gives Commom004.
                if (afterupdateDto.EnabledMarketingOrganId && !groupDto.ID.ToString().Equals(dlGroupId, StringComparison.CurrentCultureIgnoreCase))
                {
                    if (groupDto.IsHeadQuarters && organDto.GetFieldValue("IsHeaderQuaters").ToString() == "False")
                    {
                        message = ResourceHelper.GetResourceValue("Privilege", "Commom003");
                        return message;
                    }
                    if (!groupDto.IsHeadQuarters && organDto.GetFieldValue("IsHeaderQuaters").ToString() == "True")
                    {
                        message = ResourceHelper.GetResourceValue("Privilege", "Commom004");
                        return message;
                    }
                }
            }
            // An add is attempted only when IdGroupDTOs is posted; without it message stays "" and
            // nothing is created. A thrown exception's text becomes the result.
            if (action.ToLower() == "add")
            {
                afterupdateDto.Status = DTOStatus.New;

                if (dto.GetFieldValue("IdGroupDTOs") != null)
                {
                    string userGroupId = dto.GetFieldValue("IdGroupDTOs").ToString();
                    try
                    {
                        if (jm.Create(afterupdateDto))
                        {
                            oprtLog.AddLog(BringType.ADD, "SYS", "SYS05", ResourceHelper.GetResourceValue("Privilege", "UserAdd"),
                                           Status.Success, "", "");
                            message = "success";
                        }
                        else
                        {
                            message = ResourceHelper.GetResourceValue("Privilege", "CreateFailure");
                        }
                    }
                    catch (Exception e)
                    {
                        message = e.Message;
                    }
                }
            }
            else if (action.ToLower() == "modify")
            {
                // A field missing from the post means it was cleared on the card, so Name, Mobile
                // and email are stored as empty strings.
                if (dto.GetFieldValue("Name") == null) { afterupdateDto.Name = string.Empty; }
                if (dto.GetFieldValue("Mobile") == null) { afterupdateDto.Mobile = string.Empty; }
                if (dto.GetFieldValue("email") == null) { afterupdateDto.Email = string.Empty; }

                afterupdateDto.Status = DTOStatus.Modified;
                UserInfo user = TPContext.Current.User as UserInfo;
                // Users editing their own record may not change their own group;
                // bUserGroupIsChange compares the posted group with the stored one.
                if (string.Compare(afterupdateDto.ID.ToString(), user.UserID, true) == 0)
                {
                    if (bUserGroupIsChange(afterupdateDto))
                    {
                        message = ResourceHelper.GetResourceValue("Privilege", "Error015");
                        return message;
                    }
                }

                //保存前对用户进行验证
                INewDST service = ServiceFactory.getService<INewDST>();
                // The DST service may veto the modification and supply the message returned to the
                // client.
                if (!service.CheckUserBeforeModifyUser(afterupdateDto, ref message))
                {
                    return message;
                }
                //如果手机号和邮箱都为空
                if (string.IsNullOrWhiteSpace(afterupdateDto.Mobile) && string.IsNullOrWhiteSpace(afterupdateDto.Email) )
                {
                    // With neither mobile nor email, the phone binding and CloudUserId are
                    // cleared, except when IsGalvorioSys is "1" and a CloudUserId is present.
                    if (!(IsGalvorioSys() == "1" && !string.IsNullOrWhiteSpace(afterupdateDto.CloudUserId)))
                    {
                        afterupdateDto.DuduPhone = string.Empty;
                        afterupdateDto.CloudUserId = string.Empty;
                    }
                }
                try
                {
                    // The "as bool?" conversion gives null when the field is missing or not a
                    // boolean, and null is passed on to the update.
                    bool? removeUserMaster = dto.GetFieldValue("removeGZQMaster")  as bool?;
                    // Nothing is updated unless IdGroupDTOs is posted; message then stays "" and
                    // neither Saved nor the sync runs.
                    if (dto.GetFieldValue("IdGroupDTOs") != null)
                    {
                        string userGroupId = dto.GetFieldValue("IdGroupDTOs").ToString();
                        // group still holds the stored group loaded by ConvertFromVoucher, so a
                        // plain update applies only when neither the new nor the stored group is
                        // masterGroupId; otherwise the last-manager rules run.
                        if (!userGroupId.Equals(masterGroupId, StringComparison.CurrentCultureIgnoreCase) && !group.ID.ToString().Equals(masterGroupId, StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (jm.Update(afterupdateDto, removeUserMaster))
                            {
                                message = "success";
                            }
                        }
                        else
                        {
                            string lastuid = string.Empty;

                            // IsLastAccountManager is true when at most one eligible manager
                            // exists. Example: managers A (active) and B (stopped) give one
                            // eligible, lastuid A, so editing A out of the group returns
                            // LastAccountManager.
                            if (IsLastAccountManager(out lastuid))
                            {
                                //非主管变更到主管验证一下，保存的时候不影响取消操作員（意思就是主管取消主管组的情况）
                                if (userGroupId.ToUpper() != masterGroupId && lastuid.Equals(afterupdateDto.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                {
                                    message = ResourceHelper.GetResourceValue("Privilege", "LastAccountManager");
                                    return message;
                                }

                                //表示是最后一个主管
                                if (lastuid.Equals(afterupdateDto.ID.ToString(), StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // The last manager cannot be stopped, and in cloud deployments
                                    // must keep IsWeb; the checks return before any update.
                                    if (afterupdateDto.IsStoped)
                                    {
                                        return "最后一个主管不能停用";
                                    }
                                    if (isPublicCloud() || isDedicatedCloud() || isDedicatedCloudHost())
                                    {
                                        if (afterupdateDto.IsWeb == false)
                                            return "最后一个主管必须是Web用户！";
                                    }
                                }


                                // On success the account user table's name is synced; on failure
                                // FailureAndRetry is returned at once, skipping the steps after
                                // the update.
                                if (jm.Update(afterupdateDto, removeUserMaster))
                                {
                                    //同步修改帐套用户表里的username
                                    accountService.UpdateUserName(afterupdateDto.ID.ToString(), afterupdateDto.Name);
                                    message = "success";
                                }
                                else
                                {
                                    message = ResourceHelper.GetResourceValue("Privilege", "FailureAndRetry");
                                    return message;
                                }
                            }
                            else
                            {
                                //云环境且账套授权为专业版的需要校验该用户是否可以更新成为为本地用户
                                if (ServerConstants.GetEditionType() == SpecialEditionType.CloudProfessional)
                                {
                                    ICloudService cloudSv = ServiceFactory.getService() as ICloudService;
                                    //因为使用了bool短路运算符会出现cloudSv.IsOpenUser为false时不再真正执行该判断，这属于不可预知的错误，所以分两个if语句遍历
                                    bool isOpenuser = cloudSv.IsOpenUser(afterupdateDto.CloudUserId.ToString());
                                    string errCode = string.Empty;
                                    // errCode is returned only when the user is an open user and
                                    // TurnOpenUser returns null; the update then does not happen.
                                    if (isOpenuser && cloudSv.TurnOpenUser(afterupdateDto.CloudUserId.ToString(), out errCode) == null)
                                    {
                                        return errCode;
                                    }
                                }
                                if (jm.Update(afterupdateDto, removeUserMaster))
                                {
                                    message = "success";
                                }
                            }
                        }
                        if (group != null && group.ID != null && !group.ID.ToString().Equals(userGroupId, StringComparison.CurrentCultureIgnoreCase))
                        {
                            List<UserDTO> dtos = new List<UserDTO>();
                            group.ID = userGroupId;
                            dtos.Add(group);
                        }
                        // These steps run whenever IdGroupDTOs was posted, even if the update
                        // returned false. The auth cache is cleared, the trimmed Name is synced,
                        // and an operation log entry is written.
                        iholdFunAuth.ClearAuthCache(afterupdateDto.ID.ToString());
                        accountService.UpdateUserName(afterupdateDto.ID.ToString(), afterupdateDto.Name.Trim());

                        oprtLog.AddLog(BringType.ADD, "SYS", "SYS05", ResourceHelper.GetResourceValue("Privilege", "UserEdit"),
                                       Status.Success, "", "");
                    }
                }
                catch (Ufida.T.EAP.ErrorInfo.BusinessException busEx)
                {
                    // The error code is looked up first in the Privilege resources, then in
                    // SysManage, and used raw if neither has text. When ErrorCode is blank,
                    // message keeps whatever value it already had.
                    log.Warn("更新组信息BusinessException：" + busEx.ErrorCode + busEx.Message + busEx.StackTrace);
                    if (!String.IsNullOrWhiteSpace(busEx.ErrorCode))
                    {
                        message = ResourceHelper.GetResourceValue("Privilege", busEx.ErrorCode);
                        if (String.IsNullOrWhiteSpace(message))
                        {
                            message = ResourceHelper.GetResourceValue("SysManage", busEx.ErrorCode);
                        }
                        if (String.IsNullOrWhiteSpace(message))
                        {
                            message = busEx.ErrorCode;
                        }
                    }
                }
                catch (Exception ex)
                {
                    message = ex.Message;
                }
            }

            // Saved refreshes caches and the current session first; the sync that follows only
            // logs its failure, so the result stays "success".
            if (message == "success")
            {
                Saved(afterupdateDto);

                // 数据同步中心增量同步前置处理
                try
                {
                    ISyncDataCommonService service = (ISyncDataCommonService)ServiceFactory.getService();
                    service.NewSingleArchiveSyncTableAllSolution("UserDTO");
                    log.Warn("同步用户变更数据至CC成功");
                }
                catch (Exception ex)
                {
                    log.Error($"同步用户变更数据至CC失败，error：{ex.Message},stack:{ex.StackTrace}");
                }
            }

            return message;
        }
        /// <summary>
        /// The posted Idgroup is compared, ignoring case, with GroupId from the first stored group
        /// row; any difference counts as a change.
        /// </summary>
        private bool bUserGroupIsChange(UserDTO userDto)
        {
            IUserService accountUserService = ServiceFactory.getService() as IUserService;
            string groupId = string.Empty;
            UFTable UserGroup = accountUserService.FindUserGroup(userDto.ID.ToString());
            groupId = UserGroup[0]["GroupId"].ToString();

            if (string.Compare(userDto.Idgroup.ToString(), groupId, true) == 0)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 保存后更新session
        /// </summary>
        /// <param name="dto"></param>
        private void Saved(UserDTO dto)
        {
            // 当前修改的用户session为失效
            UserInfo userinfo = TPContext.Current.User as UserInfo;
            // Saved rechecks both login and admin rights before clearing the edited user's session
            // cache and the global privilege cache.
            if (!userinfo.IsLogin) throw new SessionException();

            if (!userinfo.IsAccountAdmin)
            {
                throw new SessionException();
            }

            jm.ClearUserSessionCache(dto.ID.ToString());
            IPrivilegeCacheService cacheSv = ServiceFactory.getService() as IPrivilegeCacheService;
            cacheSv.ClearPrivilegeCache();
            if (dto.ID != null)
            {
                //当修改Session人员本身，变更session
                if (userinfo.UserID.ToLower() == dto.ID.ToString().ToLower())
                {
                    userinfo.PersonName = dto.PersonName;
                    //更新云账户ID
                    userinfo.CloudUserId = dto.CloudUserId;
                }
            }
        }

        /// <summary>
        /// ReadWrite session access lets the check see the session user; the client receives
        /// "sessionnull" when no UserInfo is present.
        /// </summary>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string CheckSessionTimeout()
        {
            UserInfo userinfo = TPContext.Current.User as UserInfo;
            if (userinfo == null)
            {
                return "sessionnull";
            }
            else
            {
                return "sessionnotnull";
            }
        }

        /// <summary>
        /// 是否是最后一个主管
        /// </summary>
        /// <returns></returns>
        /// <param name="lastuid">返回最后一个主管的用户</param>
        private bool IsLastAccountManager(out String lastuid)
        {
            // Each row's UserID for masterGroupId is looked up. A user counts when not stopped and
            // not a system user, and in cloud deployments only when IsWeb is set. lastuid ends as
            // the last counted user in row order. Zero or one counted user returns true.
            lastuid = String.Empty;
            UFTable dt = jn.FindUser(masterGroupId);
            int managerCount = 0;
            if (dt.DataTable != null)
            {
                bool IsPublicCloud = isPublicCloud(); //公有云
                bool isDedicatedCloud = this.isDedicatedCloud();
                bool isDedicatedCloudHost = this.isDedicatedCloudHost();
                foreach (DataRow hdr in dt.DataTable.Rows)
                {

                    if (hdr["UserID"] != null && hdr["UserID"] != DBNull.Value)
                    {
                        String uid = hdr["UserID"].ToString();
                        UserDTO orginDto = jm.FindById(uid);
                        // | binds tighter than ?:, so the condition is the OR of the three
                        // deployment flags; local deployments count every user as able to log in.
                        Boolean canLogin = IsPublicCloud | isDedicatedCloud | isDedicatedCloudHost ? orginDto.IsWeb : true;
                        if (orginDto != null && orginDto.IsStoped == false && orginDto.IsSystem == false && canLogin)
                        {
                            managerCount++;
                            lastuid = uid;
                        }
                    }
                }
            }

            if (managerCount > 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 在卡片转DTO前判断是否变更了用户密码，如果未变更则不加密
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool UserPasswordChanged(DTO dto)
        {
            // The stored password is compared with the posted "password" value using
            // string.Equals(object), so a missing posted value counts as a change; only an exact,
            // case-sensitive match returns false.
            UserDTO orginDto = jm.FindById(dto.ID);
            if (orginDto.Password.Equals(dto.GetFieldValue("password"))) { return false; }
            else { return true; }
        }


        /// <summary>
        /// 判断该用户是否已加入云平台组织
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string CheckJoinedCloudOrg(DTO dto)
        {
            // The join flag from the cloud service is returned as text; LoadDTO treats flags other
            // than 1 and -1 as non-cloud.
            UserDTO afterDTO = jm.FindById(dto.ID);
            return (ServiceFactory.getService() as ICloudService).CheckJoinedCloudOrg(afterDTO).ToString();
        }

        /// <summary>
        /// 将卡片数据转换为UserDTO
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        private UserDTO ConvertFromVoucher(DTO dto)
        {
            // action is taken from the post only when still empty. On a modify post without an ID,
            // the ID of the DTO stored in the session at page load is used.
            if (string.IsNullOrEmpty(action))
            {
                action = dto.GetFieldValue("action").ToString();
            }

            //Session存储桌面的UserDTO
            Object updatedUserDto = TPContext.Current.Session["UpdatedUserDto"];
            if (updatedUserDto != null && dto.ID == null && action.ToLower() == "modify")
            {
                var orgUserDTO = updatedUserDto as UserDTO;
                dto.ID = orgUserDTO.ID;
            }

            UserDTO afterupdateDto = null;

            int intB;
            if (dto.ID != null)
            {
                // A failed parse leaves intB at 0, so only positive numeric IDs reload the stored
                // user through LoadDTO; otherwise the current udto is overlaid as is.
                Int32.TryParse(dto.ID.ToString(), out intB);
            }
            else
            {
                intB = 0;
            }
            if (intB > 0)
            {
                LoadDTO(dto.ID.ToString());
            }
            afterupdateDto = udto;
            if (afterupdateDto.ID == null)
            {
                afterupdateDto.ID = dto.ID;
            }
            //判断是否更改了人员:如果修改了用户，但是人员未修改，这个时候需要同步修改一下username
            bool personChange = false;
            // An existing stored person id counts as a person match, so the name fallback below is
            // skipped for users already linked to a person.
            if (afterupdateDto.IdPerson != null && !string.IsNullOrWhiteSpace(afterupdateDto.IdPerson.ToString()))
            {
                personChange = true;
            }
            IPersonService personService = ServiceFactory.getService() as IPersonService;
            #region 针对人员 区分有编码 无编码情况
            // IdCode is accepted only when it parses as an integer, and it is placed into the
            // filter only then. The person found must have a name equal to Code_Name, ignoring
            // case, before the person id and name are taken.
            if (dto.GetFieldValue("IdCode") != null)
            {
                string idCode = string.Empty;
                idCode = dto.GetFieldValue("IdCode").ToString();
                int intPId = int.MinValue;
                if (Int32.TryParse(idCode, out intPId))
                {
                    IList listPersonDto = personService.FindList("id='" + idCode + "'");
                    if (listPersonDto.Count > 0)
                    {
                        PersonDTO temp = listPersonDto[0] as PersonDTO;

                        //也相等  true
                        string personname = Convert.ToString(dto.GetFieldValue("Code_Name"));
                        if (temp != null && temp.Name.Equals(personname, StringComparison.InvariantCultureIgnoreCase))
                        {
                            afterupdateDto.PersionId = intPId;
                            afterupdateDto.Code = temp.Name;
                            afterupdateDto.PersionName = afterupdateDto.Code.Trim();
                            afterupdateDto.IdPerson = intPId.ToString();
                            personChange = true;
                        }
                    }
                }
            }

            //处理选中无编码人员情况:用户是没有员工编号的人员，按照人员姓名查找
            if (dto.GetFieldValue("Code_Name") != null && !personChange)
            {
                //完善UserDTO的Code属性
                var pName = dto.GetFieldValue("Code_Name").ToString();
                // Without a matched person, a changed Code_Name becomes the new Code and
                // PersionName. A person id is set only when the name lookup, with quotes doubled,
                // returns exactly one row; two people with the same name leave it unset.
                if (!pName.Equals(afterupdateDto.Code))
                {
                    afterupdateDto.Code = pName;
                    afterupdateDto.PersionName = afterupdateDto.Code.Trim();

                    string condition = " name='" + pName.Replace("'", "''") + "'";
                    UFTable table = personService.FindTable(condition);
                    if (table.Count == 1)
                    {
                        personChange = true;
                        afterupdateDto.IdPerson = table.DataTable.Rows[0]["id"].ToString();
                    }

                }
            }
            #endregion

            // No match on any path clears IdPerson, so the saved user is unlinked from any person.
            if (!personChange)
            {
                afterupdateDto.IdPerson = null;
            }
            if (dto.GetFieldValue("Name") != null) { afterupdateDto.Name = dto.GetFieldValue("Name").ToString(); }
            if (dto.GetFieldValue("email") != null) { afterupdateDto.Email = dto.GetFieldValue("email").ToString(); }
            //云平台用户ID
            if (dto.GetFieldValue("CloudUserId") != null) { afterupdateDto.CloudUserId = dto.GetFieldValue("CloudUserId").ToString(); }

            // Code is always rebuilt from the trimmed PersionName, overriding any value set above.
            afterupdateDto.Code = afterupdateDto.PersionName.Trim();
            if (dto.GetFieldValue("Memo") != null) { afterupdateDto.Memo = dto.GetFieldValue("Memo").ToString(); }
            ILogin login = ServiceFactory.getService() as ILogin;
            bool isOa = false;
            if (dto.GetFieldValue("IdUserType") != null)
            {
                // isOa is true when the posted IdUserType equals the id of the enum item with code
                // "02".
                isOa = Convert.ToInt32(ienum.GetEnumItembyCode("UserType", "02").Id) == Convert.ToInt32(dto.GetFieldValue("IdUserType"));
            }
            //密码加密
            if (dto.GetFieldValue("password") != null)
            {
                string gzPass = dto.GetFieldValue("password").ToString();
                // An empty password posts as the MD5 of "". For a type "02" user with the cloud
                // app opened, it is replaced by the MD5 of a random number from GetRandom(100000,
                // 999999).
                if ((gzPass.ToLower().Equals(login.EncodeMD5("").ToLower())) && IsOpenCloudAppState() && isOa)
                {
                    gzPass = login.EncodeMD5(SecurityExtension.GetRandom(100000, 999999).ToString());
                }

                // The value is encrypted and stored only for an add, or for a modify whose posted
                // password differs from the stored one; otherwise the stored password is kept.
                if ((action.Equals("modify") && UserPasswordChanged(dto)) || action.Equals("add"))
                {
                    new UserManager().EncryptPass(ref gzPass);
                    afterupdateDto.Password = gzPass;
                }
            }
            else
            {
                // With no password field posted, a type "02" cloud-app user gets a random value
                // and others the MD5 of "". On modify, UserPasswordChanged sees the missing field
                // as a change, so this value replaces the stored password.
                string pass = string.Empty;
                if (IsOpenCloudAppState() && isOa)
                {
                    pass = login.EncodeMD5(SecurityExtension.GetRandom(100000, 999999).ToString());
                }
                else
                {
                    pass = login.EncodeMD5("").ToLower();
                }
                if ((action.Equals("modify") && UserPasswordChanged(dto)) || action.Equals("add"))
                {
                    new UserManager().EncryptPass(ref pass);
                    afterupdateDto.Password = pass;
                }
            }
            if (dto.GetFieldValue("idgroupdtos") != null) { afterupdateDto.Idgroup = dto.GetFieldValue("idgroupdtos"); }
            if (dto.GetFieldValue("IsStoped") != null)
            {
                // Flags are true only for the text "true" in any case; any other text sets false,
                // and a missing field keeps the stored value.
                afterupdateDto.IsStoped = dto.GetFieldValue("IsStoped").ToString().ToLower() == "true";
            }

            if (dto.GetFieldValue("IsControlLogin") != null)
            {
                afterupdateDto.IsControlLogin = dto.GetFieldValue("IsControlLogin").ToString().ToLower() == "true";
            }

            if (isPublicCloud() || isDedicatedCloud() || isDedicatedCloudHost())
            {
                // IsWeb and IsMobile are read only in cloud deployments, where InitVoucher leaves
                // those checkboxes visible.
                if (dto.GetFieldValue("IsWeb") != null)
                {
                    afterupdateDto.IsWeb = dto.GetFieldValue("IsWeb").ToString().ToLower() == "true";
                }
                if (dto.GetFieldValue("IsMobile") != null)
                {
                    afterupdateDto.IsMobile = dto.GetFieldValue("IsMobile").ToString().ToLower() == "true";
                }
            }

            //IsDst
            if (dto.GetFieldValue("IsDst") != null)
            {
                afterupdateDto.IsDst = dto.GetFieldValue("IsDst").ToString().ToLower() == "true";
            }

            if (dto.GetFieldValue("IsBoard") != null)
            {
                afterupdateDto.IsBoard = dto.GetFieldValue("IsBoard").ToString().ToLower() == "true";
            }

            InitEnableMarket();

            // EnabledMarketingOrganId carries the current setting to SaveCard and
            // CheckHeadQuarters. The organ id is read from "IdIdMarketingOrgan" once
            // "IdMarketingOrgan" is present.
            afterupdateDto.EnabledMarketingOrganId = isEnabledMarketingOrgan;
            if (dto.GetFieldValue("IdMarketingOrgan") != null)
            {
                afterupdateDto.IdMarketingOrgan = dto.GetFieldValue("IdIdMarketingOrgan").ToString();
            }
            //没有选择机构时，默认给总部
            if (afterupdateDto.IdMarketingOrgan == null)
            {
                // When no organ is set, the first organ flagged IsHeaderQuaters = 1 is used; if
                // none exists, IdMarketingOrgan stays null and SaveCard rejects the card.
                IList list = marketSerivce.FindList("*", "MarketingOrganDTO.IsHeaderQuaters = 1");
                if (list.Count > 0)
                {
                    marketDto = list[0] as MarketingOrganDTO;
                    afterupdateDto.IdMarketingOrgan = marketDto.ID;
                }
            }
            if (dto.GetFieldValue("Mobile") != null)
            {
                afterupdateDto.Mobile = dto.GetFieldValue("Mobile").ToString();
            }

            //用户类型赋值
            if (dto.GetFieldValue("IdUserType") != null)
            {
                // The posted IdUserType overrides the type LoadDTO may have reset, so the card's
                // choice is what gets saved.
                afterupdateDto.IdUserType = Convert.ToInt32(dto.GetFieldValue("IdUserType"));
            }

            return afterupdateDto;
        }

        private String IsCloudServer()
        {
            // The text form lets Page_LoadComplete pass the cloud deployment check to the client
            // as "true" or "false".
            if (isPublicCloud() || isDedicatedCloud() || isDedicatedCloudHost())
            {
                return "true";
            }
            return "false";
        }

        #endregion
    }
}
