/*
 * Drives the initialization-navigation popup: Page_Load registers the page's public methods for
 * AjaxPro calls and sets the show-navigation checkbox, theme stylesheet and option-setting entry
 * from account-info values, and the browser then calls the Ajax methods. RepDataBind fetches
 * navigation items under two parent codes, passes each through CheckEnable to set visibility and
 * the enable, import and template flags from the user's rights, then splits visible items into two
 * lists and writes a finished flag when a non-empty list has no unfinished item. SavePopOptions
 * writes changed account options and refreshes dependent caches while swapping which mutex
 * function the request URL holds. GeneratePopTemplate builds import templates and zips them when
 * several vouchers are asked for.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Abstractions;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.TP.Web.Http;
using Ufida.T.BAP.Web.ImportExport;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.AopBase;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.EAP.DTS.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Excel;
using Ufida.T.EAP.Portal.DTO;
using Ufida.T.EAP.Portal.Interface;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.WebController;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.DataObject;
using Ufida.T.SM.DTO;
using Ufida.T.SM.Login.Interface;
using Ufida.T.UIP;
using Ufida.T.UIP.Base;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.UIP.Service;
using Ufida.T.SM.CommonInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zip.Utility;
using Ufida.T.EAP.Mutex.Interface;
using IAcctInfo = Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo;

namespace Lanmeria.EAP.RWS.UIP.Portal.Init
{
    [AjaxNamespace("_InitNavigation")]
    public partial class InitNavigationPop : PageAspx
    {
        private IInitNavigation InitNavigationService = (IInitNavigation)ServiceFactory.getService();

        /// <summary>
        /// Controls are built in code with fixed IDs and attached in Page_PreLoad, before Page_Load
        /// where InitControls sets their state.
        /// </summary>
        private readonly HtmlHead Head1 = new HtmlHead() { ID = "Head1" };

        private readonly HtmlForm form1 = new HtmlForm() { ID = "form1" };

        private readonly HtmlInputHidden optionSaveMsg = new HtmlInputHidden() { ID = "optionSaveMsg" };

        private readonly HtmlGenericControl liOptionSetting = new HtmlGenericControl("li") { ID = "liOptionSetting" };

        private readonly HtmlInputCheckBox cbx_IsShowInit = new HtmlInputCheckBox() { ID = "cbx_IsShowInit" };

        /// <summary>
        /// Holds the last fetched navigation items; RepDataBind replaces it and
        /// UpdateIsFinishByCode empties it.
        /// </summary>
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> lstInitNavigation = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();

        /// <summary>
        /// Visible items under the "BaseArch" parent, rebuilt from scratch on each RepDataBind
        /// call.
        /// </summary>
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> popBaseArchlist = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();

        /// <summary>
        /// Visible items under the "PeriodData" parent, rebuilt from scratch on each RepDataBind
        /// call.
        /// </summary>
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> popPeriodDatalist = new List<Ufida.T.EAP.Portal.DTO.InitNavigation>();
        IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();

        private IAcctInfo accountInfoService = (IAcctInfo)ServiceFactory.getService();

        private IAccountOptionService accountOptionSvc = (IAccountOptionService)ServiceFactory.getService();

        
        /// <summary>
        /// Stay null until RepDataBind meets an unfinished visible item in the matching list, then
        /// hold false; null together with a non-empty list is what triggers writing the finished
        /// flag.
        /// </summary>
        private bool? isFinishPopBaseArch = null;
        private bool? isFinishPopPeriodData = null;


        #region AddPageControlToPageAspx
        protected override void Page_PreLoad()
        {
            this.AddControls(this.Head1);
            this.AddControls(this.form1);
            this.AddControls(this.optionSaveMsg);
            this.AddControls(this.liOptionSetting);
            this.AddControls(this.cbx_IsShowInit);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            base.Page_LoadComplete(context);
        }
        #endregion

        private UserInfo user = null;

        /// <summary>
        /// Reads the context user once and keeps it in user. Several helpers read the field user
        /// directly, so CurrentUser must be touched first; RepDataBind does this by passing
        /// CurrentUser.UserID to CheckEnable before those helpers run.
        /// </summary>
        private UserInfo CurrentUser
        {
            get
            {
                if (user == null)
                {
                    user = (UserInfo)TPContext.Current.User;
                }
                return user;
            }
        }

        /// <summary>
        /// 主题名称
        /// </summary>
        private string ThemeName
        {
            get
            {
                // An empty or missing "Skin" session value falls back to a fixed default theme
                // name, which InitControls uses to build the stylesheet path.
                string strThemeName = Convert.ToString(TPContext.Current.Session["Skin"]);
                if (string.IsNullOrEmpty(strThemeName))
                    return "Ufida";
                else
                    return strThemeName;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Ajax registration happens only on the first GET, but InitControls runs on every
            // request, postbacks included.
            if (!IsPostBack)
            {
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(InitNavigationPop));
            }
            InitControls();
        }

        [AjaxPro.AjaxMethod()]
        public bool IsShowInit(bool isShow)
        {
            AccountInfoDTO accInfo = new AccountInfoDTO();
            accInfo.Name = "DiaplayNavagationWindow";
            // The stored value is inverted: isShow true writes "0" and false writes "1", and
            // InitControls treats only "1" as hidden. Any update failure is swallowed and reported
            // as false.
            accInfo.Value = isShow ? "0" : "1";
            try{
                accountInfoService.Update(accInfo);
                return true;
            }catch(Exception){
                return false;
            }
        }

        [AjaxPro.AjaxMethod()]
        public bool ClearMutexAsClose(string requestUrl)
        {
            // Releases both wizard function codes held for requestUrl when the popup closes;
            // returns true whenever the service call does not throw.
            List<string> functions = new List<string>();
            IMutex mutex = (IMutex)ServiceFactory.getService();
            functions.Add("SYS0404"); //初始化向导-基础档案
            functions.Add("SYS040401"); //初始化向导-基础档案-期初资料

            mutex.ClearApplyAsFunctions(requestUrl, functions);
            return true;
        }

        [AjaxPro.AjaxMethod()]
        public IList<Ufida.T.EAP.Portal.DTO.InitNavigation> GetItem(string ItemName)
        {
            try
            {
                // Returns the visible list named by ItemName, or null for an unknown name or any
                // exception.
                return RepDataBind(ItemName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        [AjaxPro.AjaxMethod()]
        public void UpdateIsFinishByCode(string Code, bool IsFinish)
        {
            try
            {
                // Emptying the cached list leaves RepDataBind to refetch fresh finish states on
                // its next call; errors go to the page's exception handler rather than back to the
                // caller.
                InitNavigationService.UpdateIsFinishByCode(Code, IsFinish);
                lstInitNavigation.Clear();
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
        }

        [AjaxPro.AjaxMethod()]
        public Dictionary<string, object> LoadAllInfoData()
        {
            // Runs only for its side effect of writing the finished flags for the two groups, so
            // GetPopLeftMenu below reads current values; "" reaches the default case and the
            // returned null is discarded.
            RepDataBind("");
            Dictionary<string, object> result = new Dictionary<string, object>();
            // 此方法第一个被执行
            callMethod("IsAccountManager", result, () => { return IsAccountManager(); });
            // Each result is stored under its method name; a failing method stores its exception
            // as the value instead of aborting the whole call.
            callMethod("GetPopLeftMenu", result, () => { return GetPopLeftMenu(); });
            return result;
        }

        [AjaxPro.AjaxMethod()]
        public List<object> SavePopOptions(List<string> options)
        {
            // Result is [true] on success or [false, message] on failure. Each option is
            // "name:value", e.g. "IsBatchNumberManage:1" maps that name to "1"; entries that split
            // into other than two parts, such as "a:b:c", are skipped. A repeated name makes
            // Dictionary.Add throw here, before the try block.
            List<object> result = new List<object>();
            Dictionary<string, string> mapOptions = new Dictionary<string, string>();
            foreach (string optionItem in options)
            {
                string[] option = optionItem.Split(':');
                if (option.Length == 2)
                {
                    mapOptions.Add(option[0], option[1]);
                }
            }
            IMutex mutex = ServiceFactory.getService() as IMutex;
            try
            {
                // For the duration of the save the request URL gives up SYS040401 and holds
                // SYS0404; the finally block swaps them back whatever the outcome. A
                // MutexException raised here is returned as [false, MutexMessage].
                mutex.LogoutFunction(System.Web.HttpContext.Current.Request.RawUrl, "SYS040401");
                mutex.RegisterFunction(System.Web.HttpContext.Current.Request.RawUrl, "SYS0404");
                IList<AccInformationDTO> updatedOptions = new List<AccInformationDTO>();
                // 设置账套参数
                foreach (AccInformationDTO opt in GetPopOptionSetting())
                {
                    // Only the three options returned by GetPopOptionSetting are compared; names
                    // not in the map are ignored, and a value equal to the stored one is not
                    // rewritten.
                    if (mapOptions.ContainsKey(opt.Name) && mapOptions[opt.Name] != opt.Value)
                    {
                        opt.Value = mapOptions[opt.Name];
                        updatedOptions.Add(opt);
                    }
                }

                // 存在修改则更新到库表中，并刷新缓存等
                if (updatedOptions.Count > 0)
                {
                    foreach (AccInformationDTO opt in updatedOptions)
                    {
                        accountOptionSvc.Update(opt);
                    }
                    
                    IOptExpressionService optSvc = ServiceFactory.getService() as IOptExpressionService;
                    // 重新加载选项
                    optSvc.ExecuteOptionOperator();
                    // 重新获取参数后执行表达式
                    optSvc.ExcuteOptExpressions(updatedOptions);
                    // 刷新musteditable check
                    VoucherHelper.Refresh();
                    // 刷新enum
                    AjaxEnumService.Refresh();

                    // Account-info and privilege caches are cleared for the current user's data
                    // source so the new option values take effect.
                    accountOptionSvc.ClearAccountInfoCache(CurrentUser.DataSource);
                    IPrivilegeCacheService privilegeCacheService = ServiceFactory.getService() as IPrivilegeCacheService;
                    privilegeCacheService.ClearPrivilegeCache(CurrentUser.DataSource);
                }

                // 修改初始化向导：账套参数的完成状态
                AccountInfoDTO info = new AccountInfoDTO();
                // The completion flag is written whether or not any option changed, but only when
                // nothing earlier in the try block threw.
                info.Name = "IsFinishOptionSetting";
                info.Value = "1";
                accountInfoService.Update(info);
            }
            catch (Ufida.T.EAP.ErrorInfo.BusinessException e)
            {
                // Each catch returns [false, message]; the finally block still restores the mutex
                // registration first.
                var handler = new BusinessExceptionHandler(e);

                result.Add(false);
                result.Add(handler.GetBusinessException().DetailMessage);
                return result;
            }
            catch (MutexException me)
            {
                result.Add(false);
                result.Add(me.MutexMessage);
                return result;
            }
            catch (Exception e)
            {
                result.Add(false);
                result.Add(e.Message);
                return result;
            }
            finally
            {
                mutex.LogoutFunction(System.Web.HttpContext.Current.Request.RawUrl, "SYS0404");
                mutex.RegisterFunction(System.Web.HttpContext.Current.Request.RawUrl, "SYS040401");
            }
            result.Add(true);
            return result;
        }

        [AjaxPro.AjaxMethod()]
        public Dictionary<string, string> GetPopOptions()
        {
            return InitNavigationService.GetPopOptionDic();
        }

        private IList<AccInformationDTO> GetPopOptionSetting(){
            // A fixed filter restricting the list to three option names, passed as a condition
            // string to the account option service.
            string condition = " Name in ('IsBatchNumberManage','IsQualityPeriodManage','BarCodeManage')";
            return accountOptionSvc.GetAccountInfoList(condition);
        }

        [AjaxPro.AjaxMethod()]
        public string GeneratePopTemplate(string voucher,string title) 
        {
            // voucher is a comma-separated list of voucher names; empty input returns "". The
            // return value is the URL-encoded server path of one template file, or of a zip when
            // the list has more than one entry.
            if (string.IsNullOrEmpty(voucher)) return "";
            string path = HttpContext.Current.Request.MapPath("~")+"\\Templates";
            List<string> vouchers = new List<string>();
            foreach (string str in voucher.Split(','))
            {
                vouchers.Add(str);
            }

            IDTS dts = ServiceFactory.getService() as IDTS;
            ArrayList paths = new ArrayList();
            foreach (string str in vouchers)
            {
                if (string.IsNullOrEmpty(str)) continue;
                // The voucher type comes from the DTS special-disposal number for the name; only
                // template paths whose file exists are kept.
                VoucherType voucherType = TypeTransfer.GetTypebyNum(dts.GetSpecialDisposal(str));
                Ufida.T.EAP.Domains.DTO meta = new ImportExportService().GetDetaMeta(str, voucherType);
                string templatePath = ImportExportFactory.GetImportExportService(voucherType, "")
                    .GetTemplate(meta, voucherType);
                if (File.Exists(templatePath))
                    paths.Add(templatePath);
            }
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
            for (int i = 0; i < paths.Count; i++)
            {
                string path1 = paths[i].ToString();
                FileInfo file = new FileInfo(path1);
                // The file name is cut after its first underscore, e.g. "123_Partner.xls" becomes
                // "Partner.xls"; with no underscore IndexOf gives -1, so the full name is kept.
                // The file is moved into the Templates folder, replacing any file of the same
                // name.
                string newPath = path + "\\" + file.Name.Substring(file.Name.IndexOf("_") + 1);
                if (File.Exists(newPath))
                {
                    File.Delete(newPath);
                }
                File.Copy(path1,newPath);
                File.Delete(path1);
                paths[i] = newPath;
            }

            // Defaults to the first moved file. vouchers.Count counts raw split entries, so
            // "Partner," counts 2 and takes the zip branch with one file inside.
            string path0 = paths[0].ToString();
            if (vouchers.Count > 1)
            {
                // The tick count makes the zip name differ between calls; the templates zipped
                // into it are deleted afterwards.
                path0 = path + "\\" + DateTime.Now.Ticks + "_" + RemoveInvalidFileNameChars(title) + ".zip";
                if (File.Exists(path0))
                {
                    File.Delete(path0);
                }
                ZIPPER zip1 = new ZIPPER();
                zip1.FolderToZIP = path;
                zip1.FileNamesToZIP = paths;
                zip1.FileNameZipped = path0;
                zip1.ZipFiles();
                foreach (var path1 in paths)
                {
                    File.Delete((string)path1);
                }
                zip1.Dispose();
            }
            oprtLog.AddLog(BringType.NoDisplay, "SYS", "SYS9101", ResourceHelper.GetResourceValue("Account", "Account1131"), Status.NoDisplay, "", "");
            return Server.UrlEncode(path0);
        }

        /// <summary>
        /// Strips each character that Path.GetInvalidFileNameChars reports, e.g. "a/b" becomes
        /// "ab", so the title can be used in the zip file name.
        /// </summary>
        private static string RemoveInvalidFileNameChars(string name)
        {
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c.ToString(), "");
            }
            return name;
        }


        /// <summary>
        /// 是否有账套参数维护权限
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod()]
        public bool IsHasOptionSettingEditAuth()
        {
            return InitNavigationService.IsHasOptionSettingEditAuth(CurrentUser.UserID);
        }

        [AjaxPro.AjaxMethod()]
        public bool IsHasPeriodSyncAuth()
        {
            // Two-step check: the SYS0961 menu must be visible before the Operation right is
            // queried; a hidden menu returns false without the second call.
            bool isHasAuth = (ServiceFactory.getService() as IPortalSet).CheckMenuVisibilityByCode("SYS0961");
            if(isHasAuth)
            {
            isHasAuth = InitNavigationService.IsHasAuth(CurrentUser.UserID, "SYS0961", "Operation");
            }
            return isHasAuth;
        }

        /// <summary>
        /// 页面绑定事件
        /// </summary>
        private void InitControls()
        {
            //显示初始化导航窗口标签
            AccountInfoDTO accInfo = accountInfoService.GetAccountInfo("", "DiaplayNavagationWindow");
            // Checked unless the stored value is exactly "1", mirroring what IsShowInit writes.
            cbx_IsShowInit.Checked = accInfo.Value != "1";

           //加载隔离样式,使其渲染到Header中
            HtmlLink settingCss = new HtmlLink();
            // The stylesheet path depends on the session theme and is added to Page.Header so it
            // renders in the head.
            settingCss.Href = Page.ResolveUrl("~/portal/style/" + ThemeName + "/InitNavigationPop.css");
            settingCss.Attributes["type"] = "text/css";
            settingCss.Attributes["rel"] = "stylesheet";
            Page.Header.Controls.Add(settingCss);

            //账套参数
            accInfo = accountInfoService.GetAccountInfo("", "StdIERP");
            // The option-setting entry is shown only when the StdIERP value is "1".
            liOptionSetting.Visible = accInfo.Value == "1";
        }
       
        private IList<Ufida.T.EAP.Portal.DTO.InitNavigation> RepDataBind(string ItemName)
        {
            // A quoted, comma-separated list of parent codes handed to the service. If the fetch
            // throws, the exception is handled and lstInitNavigation keeps its previous contents.
            string ParentCode = "'BaseArch','PeriodData'";
            try
            {
                lstInitNavigation = InitNavigationService.GetInitNavigationInfoListByParentCode(ParentCode);
            }
            catch (Exception ex)
            {
                ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
            }
            // Cleared on each call so repeated Ajax calls on the same instance do not accumulate
            // items.
            popBaseArchlist.Clear();
            popPeriodDatalist.Clear();
            if (lstInitNavigation.Count > 0)
            {
                foreach (Ufida.T.EAP.Portal.DTO.InitNavigation item in lstInitNavigation)
                {
                    // CheckEnable runs on every fetched item, including those later dropped as
                    // invisible or with another parent code; the parent-code match ignores case.
                    CheckEnable(CurrentUser.UserID, item);
                    if (item.ParentCode.Equals("BaseArch", StringComparison.CurrentCultureIgnoreCase))//基础档案
                    {
                        if (item.Visible)
                            popBaseArchlist.Add(item);
                    }
                    else if (item.ParentCode.Equals("PeriodData", StringComparison.CurrentCultureIgnoreCase))//期初资料
                    {
                        if (item.Visible)
                            popPeriodDatalist.Add(item);
                    }
                }
            }

            foreach (Ufida.T.EAP.Portal.DTO.InitNavigation item in popBaseArchlist)
            {
                if (!item.IsFinish)
                {
                    isFinishPopBaseArch = item.IsFinish;
                }
            }
            // Writes "1" only when the list is non-empty and no unfinished item was seen; this
            // code never writes "0", so a finished flag is not cleared here.
            if (!isFinishPopBaseArch.HasValue && popBaseArchlist.Count > 0)
            {
                AccountInfoDTO isFinishBaseArch = new AccountInfoDTO();
                isFinishBaseArch.Name = "IsFinishBaseArch";
                isFinishBaseArch.Value = "1";
                accountInfoService.Update(isFinishBaseArch);
            }

            foreach (Ufida.T.EAP.Portal.DTO.InitNavigation item in popPeriodDatalist)
            {
                if (!item.IsFinish)
                {
                    isFinishPopPeriodData = item.IsFinish;
                }
            }
            if (!isFinishPopPeriodData.HasValue && popPeriodDatalist.Count > 0)
            {
                AccountInfoDTO isFinishPeriodData = new AccountInfoDTO();
                isFinishPeriodData.Name = "IsFinishPeriodData";
                isFinishPeriodData.Value = "1";
                accountInfoService.Update(isFinishPeriodData);
            }

            // ItemName is trimmed and matched case-sensitively, unlike the parent-code test above;
            // a null ItemName throws here, which GetItem turns into null.
            switch (ItemName.Trim())
            {
                case "BaseArch" ://基础档案
                    return popBaseArchlist;
                case "PeriodData" ://期初资料
                    return popPeriodDatalist;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns up to four flags keyed by their names; a flag is included only when the returned
        /// DTO has a non-empty Name.
        /// </summary>
        private IDictionary<string, string> GetPopLeftMenu()
        {
            IDictionary<string, string> result = new Dictionary<string, string>();

            AccountInfoDTO infoDTO = accountInfoService.GetAccountInfo("", "IsFinishOptionSetting");
            if (!string.IsNullOrEmpty(infoDTO.Name))
            {
                result.Add(infoDTO.Name, infoDTO.Value);
            }

            // 是否有授权的用户
            infoDTO = accountInfoService.GetAccountInfo("", "IsFinishCreateUser");
            if (!string.IsNullOrEmpty(infoDTO.Name))
            {
                // A "0" is promoted to "1" and saved as soon as at least one user matches the
                // filter, so the step completes once such a user exists.
                if (infoDTO.Value == "0")
                {
                    // 有非Admin的用户
                    if ((ServiceFactory.getService() as IUserService).FindList(" isAdmin<>1 and issystem=0 and ActorType=0").Count > 0)
                    {
                        infoDTO.Value = "1";
                        accountInfoService.Update(infoDTO);
                    }
                }
                result.Add(infoDTO.Name, infoDTO.Value);
            }

            // 基础档案是否完成
            infoDTO = accountInfoService.GetAccountInfo("", "IsFinishBaseArch");
            if (!string.IsNullOrEmpty(infoDTO.Name))
            {
                result.Add(infoDTO.Name, infoDTO.Value);
            }

            // 期初资料是否完成
            infoDTO = accountInfoService.GetAccountInfo("", "IsFinishPeriodData");
            if (!string.IsNullOrEmpty(infoDTO.Name))
            {
                result.Add(infoDTO.Name, infoDTO.Value);
            }

            return result;
        }

        /// <summary>
        /// 根据权限设置控件的可见性属性
        /// </summary>
        private void CheckEnable(string userId, Ufida.T.EAP.Portal.DTO.InitNavigation item)
        {
            // If the visibility check throws, the exception is handled and item.Visible keeps its
            // prior value. Account managers get all flags on; other users get each flag from their
            // rights.
            IPortalSet portalSvc = ServiceFactory.getService() as IPortalSet;
            if (item != null)
            {
                try 
                {
                    item.Visible = portalSvc.CheckMenuVisibilityByCode(item.RightCode);
                }
                catch(Exception ex)
                {
                    ExceptionHandlerFactory.GetExceptionHandler(ex).Handle(this);
                }
                if (IsAccountManager())
                {
                    //账套管理员
                    item.Enable = true;
                    item.DownloadTemplateEnabled = true;
                    item.IsImport = true;
                }
                else
                {
                    //非账套管理员
                       //设置下载模板、导入按钮的可见性
                    if (!item.DownloadTemplateEnabled && item.ParentCode == "BaseArch")
                    {
                        //有基础档案菜单权限的显示下载模板
                        item.DownloadTemplateEnabled = IsHasDownloadTemplateAuth();
                    }
                    else if (!item.DownloadTemplateEnabled && item.ParentCode == "PeriodData")
                    {
                        switch (item.Code)
                        {
                            case "SYS0911":
                            case "SYS0912":
                            case "SYS09102":
                                bool boolean = InitNavigationService.IsHasAuth(user.UserID, item.Code, "Import");
                                item.IsImport = boolean;
                                item.DownloadTemplateEnabled = boolean;
                                break;
                            case "SYS09104":
                            case "SYS0913":
                                item.DownloadTemplateEnabled = IsHasDownloadTemplateAuth();
                                break;
                        }
                    }

                    //有基础档案菜单权限的显示导入
                    if (!item.IsImport && item.ParentCode == "BaseArch")
                    {
                        //判断是否有导入权限
                        item.IsImport = IsHasImportAuth();
                    }
                    else if (!item.IsImport && item.ParentCode == "PeriodData")
                    {
                        switch (item.Code)
                        {
                            case "SYS09104":
                            case "SYS0913":
                                item.IsImport = IsHasImportAuth();
                                break;
                        }
                    }


                    // BaseArch items need the Add or the Edit right, SYS0971 needs Operation, and
                    // every other item needs AddAndUpdate.
                    if (item.ParentCode == "BaseArch")
                    {
                        item.Enable = IsHasAddOrEditAuth(item.Code);
                    }
                    else if (item.Code == "SYS0971")
                    {
                        item.Enable = InitNavigationService.IsHasAuth(user.UserID, item.Code, "Operation");
                    }
                    else
                    {
                        item.Enable = IsHasAddAndUpdateAuth(item.Code);
                    }
                }

                // Runs for every item whatever the role. "Partner" becomes "PartnerClass,Partner"
                // when partner classes are on, and "AccountPeriodBegin" becomes
                // "AccountPeriodBegin,AccountAuxPeriodBegin,AccountAuxPeriodBeginDetail", the
                // comma-separated form GeneratePopTemplate splits.
                switch (item.ImportVoucherName)
                {
                    case "Partner":
                        if(IsPartnerClass()){
                        item.ImportVoucherName = "PartnerClass," + item.ImportVoucherName;}
                        break;
                    case "Inventory":
                        if(IsInventoryClass()){
                        item.ImportVoucherName = "InventoryClass," + item.ImportVoucherName;}
                        break;
                    case "AccountPeriodBegin":
                        item.ImportVoucherName = item.ImportVoucherName + ",AccountAuxPeriodBegin,AccountAuxPeriodBeginDetail";
                        break;
                }
            }
        }

        private bool IsPartnerClass()
        {
           // Partner classification counts as on only when the stored value is "1".
           return  (accountInfoService.GetAccountInfo("", "IsPartnerClass")).Value == "1";
        }

        private bool IsInventoryClass()
        {
            return (accountInfoService.GetAccountInfo("", "IsInventoryClass")).Value == "1";
        }

        /// <summary>
        /// 判断有没有增、改权限
        /// </summary>
        /// <param name="menuCode"></param>
        private bool IsHasAddAndUpdateAuth(string menuCode)
        {
            return InitNavigationService.IsHasAuth(user.UserID, menuCode, "AddAndUpdate");
        }
        /// <summary>
        /// 判断是否有新增权限或者有修改权限
        /// </summary>
        /// <param name="menuCode">菜单code</param>
        private bool IsHasAddOrEditAuth(string menuCode)
        {
            // Add is checked first; the Edit right is queried only when Add is false.
            if (InitNavigationService.IsHasAuth(user.UserID, menuCode, "Add"))
            {
                return true;
            }
            else
            {
                if (InitNavigationService.IsHasAuth(user.UserID, menuCode, "Edit"))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 判断有没有下载权限
        /// </summary>
        private bool? isHasDownloadTemplateAuth = null;
        /// <summary>
        /// The first answer is kept in the field, so one page instance asks the service once
        /// however many items CheckEnable processes.
        /// </summary>
        private bool IsHasDownloadTemplateAuth()
        {
            if (!isHasDownloadTemplateAuth.HasValue)
            {
                isHasDownloadTemplateAuth = InitNavigationService.IsHasDownloadTemplateAuth(user.UserID);
            }
            return isHasDownloadTemplateAuth.Value;
        }
        /// <summary>
        /// 判断有没有导入权限
        /// </summary>
        private bool? isHasDataImportAuth = null;
        /// <summary>
        /// Same per-instance caching as the download right: one service query per page instance.
        /// </summary>
        private bool IsHasImportAuth()
        {
            if (!isHasDataImportAuth.HasValue)
            {
                isHasDataImportAuth = InitNavigationService.IsHasDataImportAuth(user.UserID);
            }
            return isHasDataImportAuth.Value;
        }

        private bool IsAccountManager()
        {
            // Not cached, so CheckEnable queries the user service once per item.
            return (ServiceFactory.getService() as IUserService).IsAccountManager(this.CurrentUser.UserID);
        }

        private void callMethod(String name, Dictionary<string, object> dic, Func<Object> method) {
            try
            {
                Object result = method.Invoke();
                dic.Add(name, result);
            }
            catch (Exception e)
            {
                dic.Add(name, e);
            }
        }
    }
}
