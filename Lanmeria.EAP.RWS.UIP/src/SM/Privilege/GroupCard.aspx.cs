/*
 * Serves the page for creating or editing a user group card, plus the AjaxPro callbacks that the
 * page posts back to. Page_PreLoad adds the card div. Page_Load then reads the Action and GroupID
 * query values and builds the voucher controls through VoucherHelper, hiding or retitling them by
 * deployment type, account option and opened apps. It also builds the toolbar, and on "modify" it
 * binds the stored group, or closes the window when the group is gone. The browser later calls
 * CheckHeadQuarters and SaveCard, which both turn posted voucher fields into a UserDTO through
 * ConvertFromVoucher before checking or saving. Page_LoadComplete returns action and groupid to
 * the client as text replacements.
 */
using System;
using System.Collections.Generic;
using AjaxPro;
using Ufida.T.EAP.WebController;
using Ufida.T.EAP.Domains;
using System.Text.RegularExpressions;
using Ufida.T.EAP.UFWeb.UI;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.Exceptions;
using Ufida.T.EAP.Privilege.Interface;
using System.Collections;
using ICSharpCode.SharpZipLib.Zip;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Log4net.Transport;
using Ufida.T.SM.FunctionEnableSetting.Interface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.BAP.Web;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.SM.AccountOption.Interface;
using UserDTO = Ufida.T.EAP.Privilege.UserDTO;

namespace Lanmeria.EAP.RWS.UIP.SM.Privilege
{
    /// <summary>
    /// 组构卡片
    /// </summary>
    [AjaxNamespace("GroupCard")]
    public class GroupCard : PrivilegePageBase
    {
        #region 变量定义
        /// <summary>
        /// Scrollable div that hosts the voucher card; it is added to the page in Page_PreLoad and
        /// handed to VoucherHelper through DivVoucher, so both refer to this one instance.
        /// </summary>
        private readonly HtmlGenericControl card = new HtmlGenericControl("div") { ID = "card" };

        /// <summary>
        /// Services are resolved once, when the page object is constructed, and are shared by every
        /// method below, including the Ajax callbacks.
        /// </summary>
        Ufida.T.EAP.Privilege.Interface.IOperationService _IOperationService = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IOperationService;
        /// <summary>
        /// Used by SaveCard to record a successful edit or add under the "SYS"/"SYS05" keys.
        /// </summary>
        IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();
        IFunctionEnable ifun = (IFunctionEnable)ServiceFactory.getService();
        // 账户选项服务
        IAccountOptionService iaccountoption = (IAccountOptionService)ServiceFactory.getService();
        /// <summary>
        /// Used by CheckHeadQuarters to ask whether the group holds any function authorization.
        /// </summary>
        IHoldFunctionAuthService iholdFunction = (IHoldFunctionAuthService)ServiceFactory.getService();
        /// <summary>
        /// Used by InitEnableMarket to read whether the market organization is set up.
        /// </summary>
        IFunctionAuthService functionAuth = (IFunctionAuthService)ServiceFactory.getService();
        /// <summary>
        /// Logger for SaveCard; progress steps are logged at Warn level and sync failures at Error
        /// level.
        /// </summary>
        ILog log = LogManager.GetLogger("GroupCard.aspx");
        /// <summary>
        /// Filled from the GroupID query value, lower-cased, by InitParameters; stays empty when
        /// the page is opened for a new group.
        /// </summary>
        protected string groupid = "";
        /// <summary>
        /// Lower-cased Action query value; "modify" selects the edit path, and any other value is
        /// treated as creating a group.
        /// </summary>
        protected string action = string.Empty;
        /// <summary>
        /// Cleared in Page_Load when the edited group already has user objects, so the markup can
        /// lock the name.
        /// </summary>
        protected bool canUpdateName = true;
        /// <summary>
        /// Cleared only for group id "15" (compared case-insensitively), so the markup can lock the
        /// head-office attribute.
        /// </summary>
        protected bool canUpdateHead = true; // 是否允许编辑集团属性
        /// <summary>
        /// Set by InitEnableMarket before InitVoucher reads it to show or hide the IsHeadQuarters
        /// label.
        /// </summary>
        protected bool isEnabledMarketingOrgan = true; // 是否开启市场架构

        /// <summary>
        /// 要装加到的组件
        /// </summary>
        protected override void Page_PreLoad()
        {
            // Fixed width and height with vertical scrolling only, so a long card scrolls inside
            // the dialog rather than widening it.
            this.card.AddStyle("overflow: auto; overflow-x: hidden; overflow-y: auto; width: 410;  height: 300;");
            // Added in PreLoad so the container exists before Page_Load builds the voucher into
            // it.
            this.AddControls(this.card);
        }

        /// <summary>
        /// 页面加载完成
        /// </summary>
        /// <param name="context"></param>
        protected override void Page_LoadComplete(Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext context)
        {
            // The placeholder Id is the literal text of a resource call expression; the client
            // replaces it with the Voucher8012 value from the Voucher resource.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "ResourceHelper.GetResourceValue(\"Voucher\", \"Voucher8012\")", Text = this.GetGlobalResourceObject("Voucher", "Voucher8012") } });
            // action and groupid are set during Page_Load, so by LoadComplete they hold the parsed
            // query values.
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "action", Text = action } });
            context.AddResults(new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult[] { new Lanmeria.EAP.RWS.Base.Results.ReplaceTextResult() { Id = "groupid", Text = groupid} });
            // Base handling runs after the replacements have been queued.
            base.Page_LoadComplete(context);
        }

        #endregion
        /// <summary>
        /// Page_Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The order matters: InitEnableMarket must run before InitVoucher, which reads
            // isEnabledMarketingOrgan; InitParameters must run before the action test below; and
            // InitVoucher must run before BindDto, which uses voucherHelper.
            InitEnableMarket();
            InitForm();
            InitAjax();
            InitParameters();
            InitVoucher();
            InitToolbar(); // 初始化工具栏

            // Only "modify" loads an existing group; every other action binds an empty UserDTO.
            if (action == "modify")
            {
                UserDTO dto = jn.FindById(groupid);
                // A null result, or a result without an ID, means the group is missing. The page
                // then shows an alert and closes itself instead of binding.
                if (dto == null || dto.ID == null)
                {
                    string script = @"
                <script>
                 void function(){
                    Talert('该组不存在或已经被删除', 5);
                     clickok = function () {
                        window.close();
                    }
                }();
                </script>
                ";
                    // The return skips the retail checkbox setup, the flag updates and the
                    // binding.
                    ClientScript.RegisterStartupScript(Page.ClientScript.GetType(), "close", script);
                    return;
                }

                //如果是市场账户，设置集团属性已经被选中，且不可编辑
                IGroupService iGroupService = (IGroupService)ServiceFactory.getService();

                List<String> lcccode, lcccodename;
                // Both lists are filled through out parameters; only the code list is used, to
                // test the group's Code.
                iGroupService.GetCCConcernGroupList(out lcccode, out lcccodename);
                // A group whose code is in that list gets IsRetail forced on and disabled.
                // Otherwise the checkbox only mirrors the stored IsRetail flag and stays editable.
                if (lcccode.Contains(dto.Code))
                {
                    string strscript = @"
                        <script>
                         void function(){
                            $('#IsRetail').prop('checked',true);
                            $('#IsRetail').attr('disabled',true);
                        } ();
                        </script>
                        ";
                    // Both branches register under the same empty key, but they exclude each
                    // other, so at most one of these scripts is added.
                    ClientScript.RegisterStartupScript(Page.ClientScript.GetType(), "", strscript);
                }
                else if (dto.IsRetail)
                {
                    string strscript = @"
                        <script>
                         void function(){
                            $('#IsRetail').prop('checked',true);
                        } ();
                        </script>
                        ";
                    ClientScript.RegisterStartupScript(Page.ClientScript.GetType(), "", strscript);
                }

                // Any attached user objects lock the name.
                if (jn.FindUserObjects(groupid).Count > 0)
                    canUpdateName = false;
                // groupid is already lower-cased; the case-insensitive compare just matches the
                // literal "15".
                if (groupid.Equals("15", StringComparison.CurrentCultureIgnoreCase))
                    canUpdateHead = false;

                // Binding happens after the flags are set, so the markup sees the final
                // canUpdateName and canUpdateHead.
                this.BindDto(dto);
            }
            else
            {
                UserDTO dto = new UserDTO();
                // A new group binds an empty DTO, so the card opens with default field values.
                this.BindDto(dto);
            }
        }

        /// <summary>
        /// 获取初始化市场架构开关设置（1-启用，0-没有启用）
        /// </summary>
        private void InitEnableMarket()
        {
            // 启用市场架构后，用不想让用户用的软件分销，deauth文件控制集团属性字段，而不是checkbox 
            this.isEnabledMarketingOrgan = functionAuth.IsSetupMarketOrgan();
        }


        #region 初始化控制
        /// <summary>
        /// 绑定Dto
        /// </summary>
        /// <param name="dto"></param>
        private void BindDto(DTO dto)
        {
            // Re-reads "name" and "id" from the DTO's field bag into the typed Name and ID before
            // the DTO is pushed into the voucher; a null name field leaves Name unchanged.
            if (dto != null)
            {
                if (dto.GetFieldValue("name") != null)
                {
                    dto.Name = dto.GetFieldValue("name").ToString();
                }

                dto.ID = dto.GetFieldValue("id");
                dto.GetFieldValue("IsHeadQuarters");
                // Requires InitVoucher to have created voucherHelper first, which Page_Load
                // guarantees by its call order.
                voucherHelper.SetDTO(dto);
            }
        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        private void InitParameters()
        {
            // Both values are lower-cased, so "Modify" and "MODIFY" both reach the edit path.
            action = HttpGetter.GetString("Action").ToLower();
            groupid = HttpGetter.GetString("GroupID").ToLower();
        }

        /// <summary>
        /// 初始化Form
        /// </summary>
        protected void InitForm()
        {
            // 标题
            this.Page.Title = ResourceHelper.GetResourceValue("Privilege", "ManageGroups");
            // Expires -1, an absolute expiry one second in the past and no-cache together keep the
            // browser from reusing a cached card after a save.
            Response.Expires = -1;
            Response.ExpiresAbsolute = DateTime.Now.AddSeconds(-1);
            Response.CacheControl = "no-cache";
        }

        /// <summary>
        /// Created by InitVoucher and used afterwards by BindDto and the control lookups.
        /// </summary>
        protected VoucherHelper voucherHelper;

        /// <summary>
        /// 用于加载服务端卡片组件的容器控件
        /// </summary>
        protected Lanmeria.EAP.TSystem.Web.UI.Control DivVoucher
        {
            get
            {
                // Returns the same div that Page_PreLoad added, so the voucher renders inside the
                // scrolling container.
                return this.card;
            }
        }

        /// <summary>
        /// 初始化Ajax
        /// </summary>
        private void InitAjax()
        {
            // Registers this page type so the [AjaxMethod] members below can be called from the
            // client script.
            AjaxPro.Utility_RWS.RegisterTypeForAjaxNonDefaultScript(typeof(GroupCard));
        }

        /// <summary>
        /// 判断是否为公有云
        /// </summary>
        /// <returns></returns>
        protected bool isPublicCloud()
        {
            // Returns true only when the runtime deployment type is PublicCloud; every other type
            // counts as not public.
            bool isPublicCloud = false;
            var ruleSetting = ServiceFactory.getService() as Ufida.T.SM.Interface.ISystemRunTime;
            if (ruleSetting.GetDeploymentType() == Ufida.T.EAP.DataStruct.Context.TPDeployment.DeploymentType.PublicCloud)
            {
                isPublicCloud = true;
            }
            return isPublicCloud;
        }

        /// <summary>
        /// 初始化工具栏
        /// </summary>
        protected void InitToolbar()
        {
            CustomItemUiFunction functtionObject = new CustomItemUiFunction();
            var voucherId = "SYS0502";
            // The `as` cast yields null when the service returns something other than this list
            // type, which leaves the toolbar empty.
            List<Ufida.T.EAP.SystemObject.ToolButtonInfo> toolButtons = _IOperationService.GetButtons(voucherId, 1, false) as List<Ufida.T.EAP.SystemObject.ToolButtonInfo>;
            if (toolButtons != null && toolButtons.Count > 0)
            {
                // Each button becomes an enabled, visible item with a click event; the button's
                // Name becomes the item id that the client handler receives, and its Title becomes
                // the label.
                foreach (Ufida.T.EAP.SystemObject.ToolButtonInfo toolButton in toolButtons)
                {
                    Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo toolbarItemInfo = new Ufida.T.BAP.Web.Base.ObjectInfo.ToolbarItemInfo();
                    toolbarItemInfo.Enable = true;
                    toolbarItemInfo.HasEvent = true;
                    toolbarItemInfo.Id = toolButton.Name;
                    toolbarItemInfo.Text = toolButton.Title;
                    toolbarItemInfo.Visible = true;
                    functtionObject.AddItem(toolbarItemInfo);
                }
            }


            var items = functtionObject.GetScript();

            // Builds the client call that creates the toolbar in 'toolbarContainer' and routes
            // clicks to OnToolerClickedHander; the serialized items fill {0}.
            string script = "$T.Bap.UI.Toolbar.Create('toolbarContainer','OnToolerClickedHander',{0});";
            script = string.Format(script, items);
            // The final true argument makes ASP.NET wrap the script in script tags, which the
            // format string does not include.
            Page.ClientScript.RegisterStartupScript(Page.GetType(), "__toolbar", script, true);
        }

        /// <summary>
        /// 获取开通的小应用名称（超级组可能更换了名称，查集团用户的retailFlag字段在账户上做了拼接）
        /// </summary>
        /// <returns></returns>
        private string GetOpenApps()
        {
            // Resolves the retail service on every call; the result is used as the app name inside
            // the IsRetail label title.
            return (ServiceFactory.getService() as Ufida.T.SM.Interface.ISMRetailService).GetOpenApps(string.Empty);
        }

        /// <summary>
        /// 是否开通了分销引擎
        /// </summary>
        /// <returns></returns>
        private bool IsOpenCCApp()
        {
            // Decides in InitVoucher whether the IsRetail checkbox is shown at all.
            return (ServiceFactory.getService() as Ufida.T.SM.Interface.ISMRetailService).IsOpenCCApp(string.Empty);
        }

        /// <summary>
        /// 初始化卡片组件
        /// </summary>
        private void InitVoucher()
        {
            // Binds the "Group" voucher to the card div; controls must be adjusted before
            // LoadVoucher at the end.
            this.voucherHelper = new VoucherHelper(DivVoucher, "Group");

            VoucherInfo voucher = this.voucherHelper.Voucher;

            //控制界面显示
            IList<LabelControlInfo> controlList = voucher.LabelControls;
            // Read once here, because each loop iteration tests it.
            bool isPublicCloud = this.isPublicCloud();
            foreach (LabelControlInfo controlTemp in controlList)
            {
                //如果是混合云或专属云，不显示web、移动端、智能识别控制系选项，保持默认值为true
                if (!isPublicCloud)
                {
                    // Outside the public cloud, the IsWeb, IsMobile and IsDst labels are hidden
                    // and the other checks are skipped. ConvertFromVoucher likewise reads these
                    // fields only in the public cloud, so their stored values are kept.
                    if (controlTemp.Name.Equals("IsWeb", StringComparison.CurrentCultureIgnoreCase) || controlTemp.Name.Equals("IsMobile", StringComparison.CurrentCultureIgnoreCase)
                        || controlTemp.Name.Equals("IsDst", StringComparison.CurrentCultureIgnoreCase)) 
                    {
                        controlTemp.Visible = false; continue;
                    }
                }
                // In the public cloud, IsDst stays hidden unless the DSTTWO account option value
                // is exactly "1".
                if (isPublicCloud && controlTemp.Name.Equals("IsDst", StringComparison.CurrentCultureIgnoreCase) && iaccountoption.GetAccountInfo("DSTTWO").Value!="1")
                {
                    controlTemp.Visible = false;
                }

                // 开通不同的小应用分别显示
                if (controlTemp.Name.Equals("IsRetail", StringComparison.CurrentCultureIgnoreCase))
                {
                    // If the opened app name is "X", the title becomes "是否X组"; the name is fetched
                    // even when the label ends up hidden.
                    string sRetailName = GetOpenApps();
                    if (IsOpenCCApp())
                    {
                        controlTemp.Visible = true;
                        controlTemp.Title = "是否" + sRetailName + "组";
                    }
                    else
                    {
                        controlTemp.Visible = false;
                    }
                }
            }

            IList<WebControlInfo> controlList2 = voucher.WebControls;
            foreach (WebControlInfo controlTemp2 in controlList2)
            {
                // Off the public cloud, the prompt text of this header is cleared entirely.
                if (!isPublicCloud && controlTemp2.Name.Equals("TabHead1_PromptInfo", StringComparison.CurrentCultureIgnoreCase))//基本信息
                {
                    controlTemp2.Text = String.Empty;
                }

                if (isPublicCloud && controlTemp2.Name.Equals("TabHead1_PromptInfo", StringComparison.CurrentCultureIgnoreCase) && iaccountoption.GetAccountInfo("DSTTWO").Value != "1")
                {
                    // Cuts the prompt text from its first '3' up to its first '4', then renames
                    // the remaining 4s to 3s. For example, "1a2b3c4d" becomes "1a2b" + "3d" =
                    // "1a2b3d".
                    controlTemp2.Text = controlTemp2.Text.Substring(0, controlTemp2.Text.IndexOf('3')) + controlTemp2.Text.Substring(controlTemp2.Text.IndexOf('4')).Replace("4","3");
                }
            }

            // The head-office label is shown only when the market organization is set up; a
            // voucher without this label is left alone.
            LabelControlInfo isHeadQuarters = voucherHelper.Voucher.FindLabelControl("IsHeadQuarters");
            if (null != isHeadQuarters)
            {
                isHeadQuarters.Visible = isEnabledMarketingOrgan;
            }

            // Runs only after every visibility, title and text change above has been made on the
            // voucher definition.
            voucherHelper.LoadVoucher();
        }
        #endregion

        #region Method

        /// <summary>
        /// 检查集团属性变更是否需要确认
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string CheckHeadQuarters(Ufida.T.EAP.Domains.DTO dto)
        {
            // action is read from the posted field, not from the query string, because this runs
            // as an Ajax call.
            action = dto.GetFieldValue("action").ToString();
            UserDTO userDto = ConvertFromVoucher(dto);
            if (action.ToLower() == "modify")
            {
                UserDTO oldDto = jn.FindById(userDto.ID.ToString());
                // A confirmation is needed only when editing a group whose stored head-office flag
                // differs from the posted one.
                if (oldDto != null && oldDto.IsHeadQuarters != userDto.IsHeadQuarters)
                {
                    // Either attached user objects or any held function authorization produce the
                    // same "confirm:" prefix with the Error003 text. An empty string means the
                    // save can go ahead without asking.
                    if (jn.FindUserObjects(userDto.ID.ToString()).Count > 0)
                        return "confirm:" + GetGlobalResourceObject("Privilege", "Error003");

                    if (iholdFunction.IsHasAnyFunctionAuth(userDto.ID.ToString()))
                        return "confirm:" + GetGlobalResourceObject("Privilege", "Error003");
                }
            }

            return "";
        }

        /// <summary>
        /// 判断是否开通分校零售
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsOpenBCRetail()
        {
            return (ServiceFactory.getService() as Ufida.T.SM.Interface.ISMRetailService).IsOpenBCRetail();
        }

        /// <summary>
        /// 保存卡片
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [AjaxMethod]
        public string SaveCard(Ufida.T.EAP.Domains.DTO dto)
        {
            string referrerPath = "sm/privilege/groupcard.aspx"; //判断Url请求
            // Rejects calls whose referrer URL does not contain the card page path, compared in
            // lower case.
            if (System.Web.HttpContext.Current.Request.UrlReferrer.ToString().ToLower().IndexOf(referrerPath) < 0)
            {
                throw new Exception("非法请求！");
            }
            log.Warn("SaveCard开始");
            action = dto.GetFieldValue("action").ToString().ToLower();

            // Stays false unless Update or Create returns true; it decides between "1" and "2" at
            // the end.
            Boolean result = false;
            UserDTO userDto = ConvertFromVoucher(dto);

            // Every field check returns "3" before any lookup: Memo longer than 50 characters or
            // containing an apostrophe, or Name containing an apostrophe.
            if (userDto.Memo != null && userDto.Memo.Length > 50)
            {
                return "3";
            }
            if (userDto.Memo != null && userDto.Memo.Contains("'"))
            {
                return "3";
            }
            if (!string.IsNullOrEmpty(userDto.Name) && userDto.Name.Contains("'"))
            {
                return "3";
            }

            // Code is not copied from the form by ConvertFromVoucher, so these checks apply to the
            // code loaded with the stored group. A code longer than 30 characters, all spaces (for
            // example "   " becomes "" and returns "3"), or containing an apostrophe returns "3".
            if (!string.IsNullOrEmpty(userDto.Code) && userDto.Code.Length > 30)
            {
                return "3";
            }

            if (userDto.Code != null && userDto.Code.Replace(" ", "").Length == 0)
            {
                return "3";
            }
            if (userDto.Code != null && userDto.Code.Contains("'"))
            {
                return "3";
            }

            if (action == "modify")
            {
                log.Warn("SaveCard-modify开始");
                // Loads the stored group so the checks below can tell whether the name actually
                // changed.
                UserDTO userDtoDB = GetDTO(userDto.ID.ToString());

                // 内置组名称不能更改为和内置组名一样的值
                if (userDto.Name != userDtoDB.Name && jn.CheckIsSystempGroupName(userDto.Name))
                {
                    return "7";
                }
                // A true result returns "0", the same code the group "15" head-office rule below
                // uses.
                if (jn.CheckOnly(userDto.ID.ToString(), userDto.Name))
                {
                    return "0";
                }

                //集团用户不能修改为非集团用户
                if (userDto.ID.ToString().Equals("15", StringComparison.CurrentCultureIgnoreCase) && userDto.IsHeadQuarters)
                {
                    return "0";
                }
                // 判断当前组是否可修改
                else if (userDto.IsModify && userDto.Name != userDtoDB.Name)
                {
                    return "6";
                }
                try
                {
                    log.Warn("SaveCard-modify-Update开始");
                    // Marking the DTO Submitted before Update; the new-group path uses New
                    // instead.
                    userDto.Status = DTOStatus.Submitted;
                    result = jn.Update(userDto);
                    log.Warn("SaveCard-modify-Update完成");
                    oprtLog.AddLog(BringType.Voucher, "SYS", "SYS05", ResourceHelper.GetResourceValue("Privilege", "GroupsEdit"), Ufida.T.EAP.CommonDTO.Status.Success, "", "");
                }
                catch (Ufida.T.EAP.Privilege.DTO.ExceedMaxUserNumberException ex)
                {
                    log.Warn("更新组信息ExceedMaxUserNumberException：" + ex.Message + ex.StackTrace);
                    return "5";
                }
                catch (Ufida.T.EAP.ErrorInfo.BusinessException ex)
                {
                    log.Warn("更新组信息BusinessException：" + ex.ErrorCode + ex.Message + ex.StackTrace);
                    return ex.ErrorCode;
                }
                catch (Exception ex)
                {
                    log.Warn("更新组信息Exception：" + ex.Message + ex.StackTrace);
                    return "3";
                }

            }
            else
            {
                // 内置组名称不能更改为和内置组名一样的值
                if (jn.CheckIsSystempGroupName(userDto.Name))
                {
                    return "7";
                }
                if (jn.CheckOnly(userDto.Name))
                {
                    return "0";
                }
                try
                {
                    log.Warn("SaveCard-modify-Create开始");
                    userDto.Status = DTOStatus.New;
                    result = jn.Create(userDto);
                    log.Warn("SaveCard-modify-Create结束");
                    oprtLog.AddLog(BringType.Voucher, "SYS", "SYS05", ResourceHelper.GetResourceValue("Privilege", "GroupsAdd"), Ufida.T.EAP.CommonDTO.Status.Success, "", "");
                }
                catch (Exception ex)
                {
                    log.Warn("新建组Exception：" + ex.Message + ex.StackTrace);
                    return "3";
                }
            }

            //变更
            if (result)
            {
                // After a successful save, the group table is synced through all solutions. A sync
                // failure is only logged, and the call still returns "1".
                try
                {
                    ((Ufida.T.AA.Interface.ISyncDataCommonService)ServiceFactory.getService()).NewSingleArchiveSyncTableAllSolution("UserGroupDTO");
                    log.Warn("同步用户变更数据至CC成功");
                }
                catch (Exception ex)
                {
                    log.Error("同步用户变更数据至CC失败，error：" + ex.Message + ",stack:" + ex.StackTrace);
                }
                return "1";//保存成功
            }
            // "2" means Update or Create returned false without throwing.
            return "2";

        }



        /// <summary>
        /// 检测会话是否过期
        /// </summary>
        /// <returns></returns>
        [AjaxMethod(HttpSessionStateRequirement.ReadWrite)]
        public string CheckSessionTimeout()
        {
            // Returns "sessionnull" when the current context has no user, and "sessionnotnull"
            // otherwise; session read-write access is requested for this call.
            if (Ufida.T.EAP.DataStruct.Context.TPContext.Current.User == null)
                return "sessionnull";

            return "sessionnotnull";
        }
        #endregion

        #region 私有方法

        /// <summary>
        /// 转换从机构构面卡片获得dto为用户dto
        /// </summary>
        /// <param name="dto">机构构面卡片dto</param>
        /// <returns>用户dto</returns>
        private UserDTO ConvertFromVoucher(Ufida.T.EAP.Domains.DTO dto)
        {
            UserDTO result = null;

            object actionValue = dto.GetFieldValue("action");
            // On "modify", the posted groupid field replaces the DTO ID; a null action counts as
            // an empty string, so that path is a new group.
            if (string.Compare(actionValue == null ? "" : actionValue.ToString(), "modify", true) == 0)
            {
                dto.ID = dto.GetFieldValue("groupid");
            }

            int intid = 0;
            // A non-numeric or empty ID parses to 0. For example, "12" loads group 12 as the base,
            // while "" or "abc" falls through to a new UserDTO.
            int.TryParse(Convert.ToString(dto.ID), out intid);
            if (intid > 0)
            {
                result = GetDTO(dto.ID.ToString());
                // Keeps the posted ID when the loaded group comes back without one.
                if (result != null && result.ID == null)
                {
                    result.ID = dto.ID;
                }
            }
            if (result == null)
            {
                result = new UserDTO();
            }
            // Fields missing from the post keep the loaded value, or the default for a new group,
            // except Memo, which becomes empty.
            if (dto.GetFieldValue("Name") != null)
            {
                result.Name = dto.GetFieldValue("Name").ToString();
            }

            if (dto.GetFieldValue("Memo") != null)
            {
                result.Memo = dto.GetFieldValue("Memo").ToString();
            }
            else
            {
                result.Memo = string.Empty;
            }

            if (dto.GetFieldValue("IsHeadQuarters") != null)
            {
                // Only the text "true", in any case, sets the flag; any other posted value clears
                // it.
                result.IsHeadQuarters = dto.GetFieldValue("IsHeadQuarters").ToString().ToLower() == "true";
            }

            // IsWeb, IsMobile and IsDst are read only in the public cloud, where InitVoucher lets
            // them show.
            if (isPublicCloud())
            {
                if (dto.GetFieldValue("IsWeb") != null)
                {
                    result.IsWeb = dto.GetFieldValue("IsWeb").ToString().ToLower() == "true";
                }

                if (dto.GetFieldValue("IsMobile") != null)
                {
                    result.IsMobile = dto.GetFieldValue("IsMobile").ToString().ToLower() == "true";
                }

                if (dto.GetFieldValue("IsDst") != null)
                {
                    result.IsDst = dto.GetFieldValue("IsDst").ToString().ToLower() == "true";
                }
            }

            // 开通不同小应用判断集团属性
            if (dto.GetFieldValue("IsRetail") != null)
            {
                result.IsRetail = dto.GetFieldValue("IsRetail").ToString().ToLower() == "true";
            }

            // These are set on every conversion, including edits. OrderNum is the current maximum
            // plus one even when an existing group is saved.
            result.IsSystem = false;
            result.ActorType = 1;
            result.OrderNum = jn.GetGroupMaxOrderNo() + 1;
            return result;
        }

        /// <summary>
        /// 获取组
        /// </summary>
        /// <param name="id">组ID</param>
        /// <returns>对应ID的UserDTO</returns>
        private UserDTO GetDTO(string id)
        {
            // Returns whatever the lookup returns, and ConvertFromVoucher handles a null result by
            // creating a new DTO. SaveCard's modify path also calls this to compare the stored
            // name.
            return jn.FindById(id);
        }
        #endregion
    }
}
