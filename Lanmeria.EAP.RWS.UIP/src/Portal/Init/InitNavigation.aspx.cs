/*
 * Builds the initialization navigation panel and answers its AjaxPro calls. During pre-load the
 * page adds its head, form and checkbox controls. Page_Load then works out whether the current
 * user is a manager, sets the checkbox from an account option and links the theme stylesheet. The
 * client asks GetItem for one category at a time. On the first request RepDataBind loads every
 * navigation item, adjusts each one, runs CheckEnable on it and sorts it into five category lists.
 * Later calls reuse those lists until UpdateIsFinishByCode clears the loaded list, which makes the
 * next GetItem reload everything.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Abstractions.Attributes;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using AjaxPro;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Portal.DTO;
using Ufida.T.EAP.Portal.Interface;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.AccountInfo.DTO;    

namespace Lanmeria.EAP.RWS.UIP.Portal.Init
{
    [AjaxNamespace("_InitNavigation")]
    public class InitNavigation : PageAspx
    {
        /// <summary>
        /// Set from the current user before any list is built, because CheckEnable reads it to enable every
        /// step for managers.
        /// </summary>
        private bool isUserManager = false;
        #region 成员变量
        /// <summary>
        /// These controls are created with the page instance but join the page only when
        /// Page_PreLoad passes them to AddControls.
        /// </summary>
        private readonly HtmlHead Head1 = new HtmlHead { ID = "Head1" };
        private readonly HtmlForm form1 = new HtmlForm { ID = "form1" };
        private readonly HtmlInputCheckBox cbx_IsShowInit = new HtmlInputCheckBox { ID = "cbx_IsShowInit" };

        /// <summary>
        /// 初始化业务服务接口对象
        /// </summary>
        private IInitNavigation InitNavigationService = ServiceFactory.getService<IInitNavigation>();
        /// <summary>
        /// CheckEnable uses this service to ask whether an item's RightCode menu is visible to the
        /// current user.
        /// </summary>
        private IPortalSet portalSetService = ServiceFactory.getService() as IPortalSet;
        private AccountInfo accountInfoService = ServiceFactory.getService<AccountInfo>();

        /// <summary>
        /// Serves as the cache of every navigation item. RepDataBind reloads it whenever it is
        /// empty, so a service that returns no rows is queried again on every call.
        /// </summary>
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> lstInitNavigation = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();
        /// <summary>
        /// This is the first of the five category lists that RepDataBind fills by ParentCode and
        /// GetItem hands back.
        /// </summary>
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> CommonDatalist = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> OptionSettinglist = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> BaseArchlist = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> DocSettinglist = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> PeriodDatalist = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();
        /// <summary>
        /// RepDataBind assigns this before it calls CheckEnable, and CheckEnable reads IsPeriodOver
        /// from it, so CheckEnable depends on that order.
        /// </summary>
        private Ufida.T.EAP.DataStruct.Context.UserInfo user;//20160526 添加 产品线处理
        #endregion

        protected override void Page_PreLoad()
        {
            AddControls(Head1);
            AddControls(form1);
            AddControls(cbx_IsShowInit);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Registration happens only on the first GET. Later postbacks still recompute the
                // manager flag and rebuild the stylesheet link.
                Utility_RWS.RegisterTypeForAjax(typeof(InitNavigation));
            }
            UserInfo userInfo = (UserInfo)TPContext.Current.User;
            isUserManager = IsManager(userInfo.UserID);
            this.InitControls(userInfo);
        }

        /// <summary>
        /// 主题名称
        /// </summary>
        public string ThemeName
        {
            get
            {
                // A missing Skin session entry becomes an empty string here, so it falls back to
                // the default theme name below.
                string skinStyle = Convert.ToString(TPContext.Current.Session["Skin"]);
                if (string.IsNullOrEmpty(skinStyle))
                {
                    return "Ufida";
                }
                return skinStyle;
            }
        }

        /// <summary>
        /// 初始化html控件
        /// </summary>
        private void InitControls(UserInfo user)
        {
            //初始化了一个是否显示InitNavigation的控件(checkbox)
            AccountInfoDTO dto = accountInfoService.GetAccountInfo("", "DiaplayNavagationWindow") as AccountInfoDTO;
            //checkbox
            this.cbx_IsShowInit.Checked = dto.Value != "1";

            //解析浏览器样式路径，返回浏览器样式路径
            //初始化了CSS
            HtmlLink style = new HtmlLink();//用来创建link标签

            // For example, Skin "Blue" resolves to the application-rooted path
            // ~/portal/style/Blue/InitNavigation.css. The checkbox above is checked whenever the
            // stored option is anything but "1", which matches IsShowInit storing "0" for shown.
            style.Href = this.Page.ResolveUrl("~/portal/style/" + this.ThemeName + "/InitNavigation.css");
            //css文件的样式理解解析处理
            style.Attributes["type"] = "text/css";
            style.Attributes["rel"] = "stylesheet";
            // The link goes into the page header, so the theme stylesheet applies to the whole
            // navigation page.
            this.Page.Header.Controls.Add(style);//得到了解析后的CSS所有样式
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <returns>List集合</returns>
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> RepDataBind(string ItemName)
        {
            // An empty cache triggers a full rebuild. When items are already loaded, control skips
            // straight to the switch.
            if (this.lstInitNavigation.Count == 0)
            {
                try
                {
                    //获取到：IInitNavigation表中的所有数据
                    this.lstInitNavigation = InitNavigationService.GetInitNavigationInfoList();
                }
                catch (Exception ex)
                {
                    // If loading throws and the handler returns, the list keeps its previous,
                    // empty contents and no items are categorized.
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                // The category lists are emptied before refilling so that a reload after
                // UpdateIsFinishByCode does not add each item twice.
                this.CommonDatalist.Clear();
                this.OptionSettinglist.Clear();
                this.BaseArchlist.Clear();
                this.DocSettinglist.Clear();
                this.PeriodDatalist.Clear();

                //ItemName代表初始化的Item，如：OptionSetting
                //对lstInitNavigation根据ItemName分类数据
                if (this.lstInitNavigation.Count > 0)
                {
                    user = (UserInfo)Ufida.T.EAP.DataStruct.Context.TPContext.Current.User;//20160526 添加 产品线处理
                    isUserManager = IsManager(user.UserID);
                    IAccountOptionService accountOptionService = ServiceFactory.getService<IAccountOptionService>();
                    // The Manufacture and OutSource options count as on only when they are present
                    // and equal to "1". A missing option counts as off.
                    AccInformationDTO dto = accountOptionService.GetAccountInfo("Manufacture");
                    bool IsManufacture = false;
                    bool IsOutSource = false;
                    if (dto != null && dto.Value.Equals("1"))
                    {
                        IsManufacture = true;
                    }
                    AccInformationDTO outSourSeDto = accountOptionService.GetAccountInfo("OutSource");
                    if (outSourSeDto != null && outSourSeDto.Value.Equals("1"))
                    {
                        IsOutSource = true;
                    }

                    foreach (Ufida.T.EAP.Portal.DTO.InitNavigation item in this.lstInitNavigation)
                    {
                        //20160526 添加 产品线处理
                        if (user.VersionType == Ufida.T.EAP.DataStruct.Context.VersionTypeEnum.BizBoard)
                        {
                            // For BizBoard users, three specific item codes get their descriptions
                            // replaced by localized resource text wrapped in a styled paragraph.
                            if (item.Code == "AA1002")
                            {
                                item.Description = "<p class=Init_Context_Font_P>1." + ResourceHelper.GetResourceValue("SysManage", "SysManage2215") + "</p>";
                            }
                            if (item.Code == "AA1003")
                            {
                                item.Description = "<p class=Init_Context_Font_P>" + ResourceHelper.GetResourceValue("SysManage", "SysManage2216") + "</p>";

                            }
                            if (item.Code == "SYS040406")
                            {
                                item.Description = "<p class=Init_Context_Font_P>" + ResourceHelper.GetResourceValue("SysManage", "SysManage2217") + "</p>";
                            }
                        }
                        //CheckEnable:对item对象的部分属性赋值
                        this.CheckEnable(user.UserID, item);//传入当前登录人ID和item对象：CS06
                        // Parent codes are matched case-insensitively. An item whose ParentCode
                        // fits none of the five categories joins no list, though CheckEnable has
                        // already run on it.
                        if (item.ParentCode.Equals("CommonData", StringComparison.CurrentCultureIgnoreCase))
                        {
                            //CommonDatalist就是item.ParentCode：CommonData
                            this.CommonDatalist.Add(item);
                        }
                        else if (item.ParentCode.Equals("OptionSetting", StringComparison.CurrentCultureIgnoreCase))
                        {
                            if (item.Code == "SYS040407")
                            {
                                // The title is renamed only when exactly one of the two options is
                                // on. With both on or both off, the stored title stays.
                                if (IsManufacture && !IsOutSource)
                                {
                                    item.Title = "生产选项";
                                }
                                else if (!IsManufacture && IsOutSource)
                                {
                                    item.Title = "委外选项";
                                }
                            }
                            //对[界面可见Item，如：总账选项 SYS040407]现阶段不需要的行在界面上进行隐藏
                            if (item.Visible)
                            {
                                // CheckEnable has already run for this item, so the Retail and
                                // NewRetail check on SYS040411 can hide it here.
                                this.OptionSettinglist.Add(item);
                            }
                        }
                        else if (item.ParentCode.Equals("BaseArch", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.BaseArchlist.Add(item);
                        }
                        else if (item.ParentCode.Equals("DocSetting", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.DocSettinglist.Add(item);
                        }
                        else if (item.ParentCode.Equals("PeriodData", StringComparison.CurrentCultureIgnoreCase))
                        {
                            this.PeriodDatalist.Add(item);
                        }
                    }
                }
            }

            // Unlike the case-insensitive sorting above, this match is exact after trimming. For
            // example, " BaseArch " returns BaseArchlist, while "basearch" returns null.
            switch (ItemName.Trim())
            {
                case "CommonData":
                    return this.CommonDatalist;
                case "OptionSetting":
                    return this.OptionSettinglist;
                case "BaseArch":
                    return this.BaseArchlist;
                case "DocSetting":
                    return this.DocSettinglist;
                case "PeriodData":
                    return this.PeriodDatalist;
                default:
                    return null;
            }
        }

        private void CheckEnable(string userId, Ufida.T.EAP.Portal.DTO.InitNavigation item)
        {
            // Items with an empty RightCode or empty Rights are left with their Enable,
            // FreeItemEnable and ImportEnable values as loaded.
            if (null != item && item.RightCode != string.Empty && item.Rights != string.Empty)
            {
                Ufida.T.EAP.Privilege.Interface.IOperationAuthService svc = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IOperationAuthService;
                // T+的工作流处理方式和EAP是不同的，T+处理的角色权限是从程序中写入到权限体系中的
                // 因此，T+权限匹配的模式并不是对应一个权限项而是多个权限项
                string[] keys = item.Rights.Trim().Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries);
                // Rights is split on semicolons and commas with empty parts dropped. For example,
                // "A;;B," gives two keys, and each pass over them repeats the check below.
                if (keys == null || keys.Length < 1) return;
                foreach (var key in keys)
                {
                    // Managers are enabled at once, without any visibility query.
                    if (isUserManager)
                    {
                        item.Enable = true;
                        break;
                    }
                    bool isEnable = false;
                    try
                    {
                        // The visibility query runs on item.RightCode. The first pass that finds
                        // the menu visible enables the item and ends the loop.
                        isEnable = portalSetService.CheckMenuVisibilityByCode(item.RightCode);

                        // SYS040411 also needs the Retail option to be "1", or failing that
                        // NewRetail. For example, Retail "0" and NewRetail "1" leave the item
                        // visible and enabled. If both are "0", it is hidden and disabled.
                        if (item.Code == "SYS040411" && isEnable)
                        {
                            IAccountOptionService acc = ServiceFactory.getService() as IAccountOptionService;
                            var value = acc.GetAccountInfo("", "Retail");
                            isEnable = value.Value == "1" ? true : false;
                            item.Visible = value.Value == "1" ? true : false;
                            if (!item.Visible)
                            {
                                value = acc.GetAccountInfo("", "NewRetail");
                                isEnable = value.Value == "1" ? true : false;
                                item.Visible = value.Value == "1" ? true : false;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // After a failure, isEnable keeps whatever was set before the exception,
                        // and the loop moves on to the next key.
                        ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                    }
                    if (isEnable)
                    {
                        item.Enable = true;
                        break;
                    }
                }
                // The loop always breaks after its first pass, so FreeItemEnable comes from a
                // single IsHasAuth call on FreeItemRightCode with "Operation".
                if (item.IsFreeItem)
                {
                    foreach (var key in keys)
                    {
                        //特殊项添加特殊控制
                        item.FreeItemEnable = svc.IsHasAuth(userId, item.FreeItemRightCode, "Operation");
                        break;
                    }
                }

                if (item.IsImport)
                {
                    int retVal = 0;
                    // Import is offered only when the user's period is not over and the
                    // import-function check returns exactly 1. Any other value or an exception
                    // leaves ImportEnable as it was.
                    if (!user.IsPeriodOver)
                    {
                        try
                        {
                            retVal = svc.IsHasFunctionAuth(userId, item.RightCode, "Import");
                        }
                        catch (Exception ex)
                        {
                            ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                        }
                        if (retVal == 1)
                        {
                            item.ImportEnable = true;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 判断是否为管理员身份的用户
        /// </summary>
        /// <param name="usId">Id</param>
        /// <returns>true管理员</returns>
        private bool IsManager(string usId)
        {
            Ufida.T.EAP.Privilege.Interface.IGroupService svc = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IGroupService;
            bool isManager = false;
            UFTable grTable = new UFTable();
            // A user counts as a manager when their UserId appears in the table that FindUser("5")
            // returns.
            grTable = svc.FindUser("5");
            // Single quotes are doubled so that an id containing an apostrophe stays inside the
            // DataTable.Select string literal. A null id is searched as an empty string.
            if (null != grTable.DataTable && grTable.DataTable.Select("UserId='" + (usId ?? string.Empty).Replace("'", "''") + "'").Length > 0)
            {
                isManager = true;
            }
            return isManager;
        }

        #region Ajax Method
        /// <summary>
        /// 设置是否显示InitNavigation
        /// </summary>
        /// <param name="isShow">是否显示</param>
        /// <returns>是否成功</returns>
        [AjaxMethod]
        public bool IsShowInit(bool isShow)
        {
            try
            {
                AccountInfoDTO dto = new AccountInfoDTO();
                dto.Name = "DiaplayNavagationWindow";
                // The stored value is inverted. Showing the panel writes "0" and hiding it writes
                // "1", which is the value InitControls reads to clear the checkbox.
                dto.Value = isShow ? "0" : "1";
                accountInfoService.Update(dto);
                return true;
            }
            catch (Exception)
            {
                // Any update failure is reported to the client only as false, and the exception is
                // not passed to the handler.
                return false;
            }
        }

        /// <summary>
        /// 取得List集合
        /// </summary>
        /// <returns>List集合</returns>
        [AjaxMethod]
        public IList<Ufida.T.EAP.Portal.DTO.InitNavigation> GetItem(string ItemName)
        {
            // The client gets null both for an unrecognized category name and for any exception
            // during loading.
            try
            {
                //RepDataBind(string ItemName)：指定Item对数据进行过滤
                return this.RepDataBind(ItemName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 保存完成设置后，是否再登录后显示导航条
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public void UpdateIsFinishByCode(string Code, bool IsFinish)
        {
            // Clearing the item cache after saving makes the next GetItem reload and recheck every
            // item. If the update throws, the cache is left untouched.
            try
            {
                //存储是否已经完成进行的设置
                this.InitNavigationService.UpdateIsFinishByCode(Code, IsFinish);
                //清除查出来的数据缓存
                this.lstInitNavigation.Clear();
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }
        #endregion
    }
}
