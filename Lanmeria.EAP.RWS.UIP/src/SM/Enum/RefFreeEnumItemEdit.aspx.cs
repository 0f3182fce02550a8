/*
 * Serves a page for adding one item to a named enumeration and saving it through an Ajax call. The
 * constructor and Page_PreLoad create and register the code and name inputs and the two buttons.
 * Page_Load picks the enumeration from the EnumName query value (default "TaxRate"), loads it
 * through the shared static enum service, limits the name input to the length GetMaxNameLength
 * finds, and emits a script block of page variables. Page_LoadComplete pushes resource texts and
 * the current field values as text replacements. Save checks a new item against the enumeration's
 * items, stores it, refreshes that enumeration in the cache and reports the outcome as a code and
 * message in a PageLoadContext.
 */
using AjaxPro;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using System;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Utils.Security;
using Lanmeria.EAP.RWS.Base;

namespace Lanmeria.EAP.RWS.UIP.SM.Enum
{
    /// <summary>
    /// Exposes the class's AjaxMethod members to the client under this namespace; Page_Load
    /// registers the type so that Save can be called from script.
    /// </summary>
    [AjaxNamespace("CommonPage_RefFreeEnumItemEdit")]
    public class RefFreeEnumItemEdit : BasePage
    {
        private readonly HtmlHead Head1;
        private readonly HtmlForm form1;
        private readonly HtmlInputText rtbCode;
        private readonly HtmlInputText rtbName;
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnAdd;
        private readonly global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnSave;
        /// <summary>
        /// Created once for the type and shared by every page instance, including the instances
        /// that run Save; every enum lookup and insert in this class goes through it.
        /// </summary>
        public static IEnumService myEnumService = (IEnumService)ServiceFactory.getService();
        public EnumObj myEnum = new EnumObj();
        /// <summary>
        /// Default enumeration when the query string has no non-empty EnumName; RegisterScript and
        /// Page_LoadComplete emit the current values of these string fields.
        /// </summary>
        public string strEnumName = "TaxRate";
        public string strCode = string.Empty;
        public string strStatus = string.Empty;
        public string strID = string.Empty;
        public string strName = string.Empty;
        /// <summary>
        /// Starts at 50 and is replaced in Page_Load by GetMaxNameLength; it is written into both
        /// the page script and the script that Save returns.
        /// </summary>
        public int maxLength = 50;
        protected string strLoadJavaScript = string.Empty;
        private static ILog log = LogManager.GetLogger("RefFreeEnumItemEdit");

        public RefFreeEnumItemEdit()
        {
            Head1 = new HtmlHead() { ID = "Head1" };
            form1 = new HtmlForm() { ID = "form1" };
            // Both inputs start at 50 characters, but only rtbName's limit is overwritten later,
            // in Page_Load.
            rtbCode = new HtmlInputText() { ID = "rtbCode", MaxLength = 50 };
            ((HtmlInputControl)rtbCode).Name = "rtbCode";
            rtbName = new HtmlInputText() { ID = "rtbName", MaxLength = 50 };
            ((HtmlInputControl)rtbName).Name = "rtbName";
            btnAdd = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnAdd", CssClass = "btn_normal big", UseSubmitBehavior = false, AccessKey = "a" };
            btnSave = new global::Lanmeria.EAP.TSystem.Web.UI.WebControls.Button() { ID = "btnSave", CssClass = "btn_normal big", UseSubmitBehavior = false, AccessKey = "s" };
        }

        protected override void Page_PreLoad()
        {
            this.AddControls(Head1);
            this.AddControls(form1);
            Extensions.AddStyle(rtbCode, $"width:210px");
            this.AddControls(rtbCode);
            Extensions.AddStyle(rtbName, $"width:210px");
            this.AddControls(rtbName);
            // Captions and tooltips come from the Common global resources on each PreLoad.
            btnAdd.Text = (this.GetGlobalResourceObject("Common", "CommonSaveADD"));
            btnAdd.ToolTip = (this.GetGlobalResourceObject("Common", "CommonSaveADDTip"));
            this.AddControls(btnAdd);
            btnSave.Text = (this.GetGlobalResourceObject("Common", "CommonSave"));
            btnSave.ToolTip = (this.GetGlobalResourceObject("Common", "CommonSaveTip"));
            this.AddControls(btnSave);
        }

        protected override void Page_LoadComplete(PageLoadContext context)
        {
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Voucher.Voucher8083", Text = this.GetGlobalResourceObject("Voucher", "Voucher8083") });
            // Backslashes are doubled first, then quotes are escaped, so the backslashes added for
            // quotes are not doubled again: O'Neil becomes O\'Neil, and a\b becomes a\\b.
            context.AddResults(new ReplaceTextResult() { Id = "strEnumName", Text = strEnumName.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'") });
            context.AddResults(new ReplaceTextResult() { Id = "strCode", Text = strCode.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'") });
            context.AddResults(new ReplaceTextResult() { Id = "strStatus", Text = strStatus.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'") });
            context.AddResults(new ReplaceTextResult() { Id = "strName", Text = strName.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'") });
            context.AddResults(new ReplaceTextResult() { Id = "strID", Text = strID.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Account.ValueNoRepeatReEnter", Text = this.GetGlobalResourceObject("Account", "ValueNoRepeatReEnter") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.Voucher8084", Text = this.GetGlobalResourceObject("Voucher", "Voucher8084") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.Voucher8066", Text = this.GetGlobalResourceObject("Voucher", "Voucher8066") });
            context.AddResults(new ReplaceTextResult() { Id = "Resources.Account.NoNullField", Text = this.GetGlobalResourceObject("Account", "NoNullField") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.Voucher8190", Text = this.GetGlobalResourceObject("Voucher", "Voucher8190") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.Voucher8086", Text = this.GetGlobalResourceObject("Voucher", "Voucher8086") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.CommonCancel_Tip", Text = this.GetGlobalResourceObject("Common", "CommonCancel_Tip") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.CommonCancel", Text = this.GetGlobalResourceObject("Common", "CommonCancel") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.CommonSaveTip", Text = this.GetGlobalResourceObject("Common", "CommonSaveTip") });
            context.AddResults(new ReplaceTextResult() { Id = "ResourceHelper.CommonSaveADDTip", Text = this.GetGlobalResourceObject("Common", "CommonSaveADDTip") });
            // Unlike the other field values, strLoadJavaScript gets no quote or backslash escaping
            // here.
            context.AddResults(new ReplaceTextResult() { Id = "strLoadJavaScript", Text = strLoadJavaScript });
            // The base method runs only after all replacements have been added to the context.
            base.Page_LoadComplete(context);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(RefFreeEnumItemEdit));
            try
            {
                // A missing or empty EnumName keeps the default "TaxRate"; a present value is
                // trimmed before use.
                if (Request.QueryString["EnumName"] != null && Request.QueryString["EnumName"] != "")
                {
                    try
                    {
                        this.strEnumName = Request.QueryString["EnumName"].Trim();
                    }
                    catch
                    {
                        this.strEnumName = string.Empty;
                    }
                }

                // myEnum.Id drives the name-length lookup, and myEnum.Title becomes the page
                // title, so the script registered next already carries the final maxLength.
                this.myEnum = myEnumService.getEnumByName(this.strEnumName);
                maxLength = GetMaxNameLength(myEnum.Id);
                rtbName.MaxLength = maxLength;
                Page.Title = myEnum.Title;
                RegisterScript();
            }
            catch (Exception ex)
            {

                // Any failure here surfaces as a plain Exception that carries only the original
                // message.
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Rewrites characters one by one in a copy of the input: code 12288 becomes code 32, and
        /// each code strictly between 65280 and 65375 is lowered by 65248. Other characters stay as
        /// they are.
        /// </summary>
        public static string ToDBC(string input)
        {
            char[] c = input.ToCharArray();
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i] == 12288)
                {
                    c[i] = (char)32;
                    continue;
                }

                // For example, code 65313 becomes 65313 - 65248 = 65, and the range 65281..65374
                // maps onto 33..126.
                if (c[i] > 65280 && c[i] < 65375)
                    c[i] = (char)(c[i] - 65248);
            }

            return new string(c);
        }

        /// <summary>
        /// Returns Code "101" when the enumeration is not found, "102" or "103" for a duplicate
        /// code or name, "999" for any exception, and otherwise keeps "0".
        /// </summary>
        [AjaxMethod]
        public PageLoadContext Save(string strEnumName, string rtbCode, string rtbName)
        {
            PageLoadContext context = new PageLoadContext();
            // Code "0" is also what comes back when strEnumName is empty, in which case nothing is
            // looked up or saved.
            context.Code = "0";
            try
            {
                if (strEnumName != "")
                {
                    //1.新增类型
                    myEnum = myEnumService.getEnumByEnumName(strEnumName); //根据枚举名获取枚举类型信息

                    if (myEnum == null)
                    {
                        context.Code = "101";
                        context.Message = Ufida.T.EAP.Aop.ResourceHelper.GetResourceValue("Voucher", "Voucher8087");
                        return context;
                    }

                    // The new item goes right after the current highest position: a maximum of 7
                    // gives the new item position 8.
                    int maxPosition = myEnumService.GetMaxPosition(myEnum.Id);
                    // A generated code is fetched even when the user typed one; it is used only
                    // when rtbCode is empty or equals the placeholder text.
                    string maxCodeString = myEnumService.GetNewEnumCode(myEnum.Id); //根据枚举code和序号获取code
                    maxPosition++;

                    EnumItem newItem = new EnumItem();
                    if (string.IsNullOrEmpty(rtbCode) || rtbCode.Equals("如果不输入编码，系统会自动生成。")) newItem.Code = maxCodeString; //为空就是自动生成
                    else
                    {
                        newItem.Code = rtbCode.Trim();
                    }

                    // The name is trimmed and run through ToDBC before the duplicate check, so a
                    // name typed in the 65281..65374 range matches an existing name written in
                    // 33..126.
                    newItem.Name = ToDBC(rtbName.Trim());
                    newItem.IsExtend = 1;
                    newItem.Position = maxPosition; //递增
                    newItem.CustomUse = false;

                    // Items with IsDelete 1 are skipped; code and name are compared
                    // case-insensitively, and the code check runs before the name check for each
                    // item.
                    foreach (EnumItem enumValue in myEnum.Items)
                    {
                        if (enumValue.IsDelete == 1) continue;

                        if (newItem.Code.ToLower().Equals(enumValue.Code.ToLower()))
                        {
                            context.Code = "102";
                            // For codes 102 and 103, Message holds a client function call instead
                            // of display text.
                            context.Message = "ItemCodeExistAlert()";
                            return context;
                        }

                        if (newItem.Name.ToLower().Equals(enumValue.Name.ToLower()))
                        {
                            context.Code = "103";
                            context.Message = "ItemNameExistAlert()";
                            return context;
                        }
                    }

                    //2.保存到数据库
                    try
                    {
                        // After the insert, the item is read back by enumeration name and code to
                        // get its stored Id, which fills strID for the returned script.
                        myEnumService.addEnumValue(myEnum.Id, newItem);

                        //重新从数据库中获取，然后刷新缓存
                        try
                        {
                            EnumItem newvalue = myEnumService.getEnumValue(strEnumName, newItem.Code, false);
                            if (newvalue == null)
                                log.Warn("重新取枚举值出错：newItem为null");

                            strID = newvalue.Id;
                            strCode = newItem.Code;
                            strName = newItem.Name;

                            if (newvalue.EnumId == "32") //32是项目
                            {
                                //生成项目编码
                                IProjectService projectService = ServiceFactory.getService<IProjectService>();
                                projectService.AutoGenProject(1, null, null, null, newvalue.Id);
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn("重新取枚举值出错：" + ex.Message + ex.StackTrace);
                            throw ex;
                        }


                        try
                        {
                            //删除缓存中的某个枚举
                            EnumObj theEnum = null;
                            // Takes the first cached enumeration whose name matches
                            // case-insensitively; if none is cached, nothing is removed or added.
                            foreach (EnumObj e in Ufida.T.EAP.VCache.CacheInstance.EnumCache.EnumList)
                            {
                                if (null != e && !string.IsNullOrWhiteSpace(e.Name) && e.Name.ToLower() == strEnumName.ToLower())
                                {
                                    theEnum = e;
                                    break;
                                }
                            }

                            if (theEnum != null)
                            {
                                Ufida.T.EAP.VCache.CacheInstance.EnumCache.EnumList.Remove(theEnum);
                                //重新加载入缓存
                                theEnum = myEnumService.getEnum(myEnum.Id, false);
                                if (theEnum == null)
                                {
                                    log.Warn("清除缓存中的某个枚举theEnum为null");
                                }
                                else
                                {
                                    Ufida.T.EAP.VCache.CacheInstance.EnumCache.EnumList.Add(theEnum);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Warn("清除缓存中的某个枚举：" + ex.Message + ex.StackTrace);
                            throw ex;
                        }

                        // On success Message carries variable assignments in place of text, with
                        // the same fields and encoding as RegisterScript.
                        String script = "";
                        script += " strEnumName='" + HttpInterceptor.HtmlEncode(strEnumName) + "';";
                        script += " maxLength=" + HttpInterceptor.HtmlEncode(maxLength.ToString()) + ";";
                        script += " strCode='" + HttpInterceptor.HtmlEncode(strCode) + "';";
                        // Only strName gets backslash and quote escaping before HtmlEncode,
                        // because it is the only value here the user typed freely.
                        script += " strName='" + HttpInterceptor.HtmlEncode(strName.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'")) + "';";
                        script += " strID='" + HttpInterceptor.HtmlEncode(strID) + "';";

                        context.Message = script;
                        //管理会计自由项档案相关
                        (ServiceFactory.getService() as ISyncDataCommonService).NewSingleArchiveSyncTableAllSolution("FreeItemDetailDTO");
                    }
                    catch (Exception exp)
                    {
                        // SessionException is rethrown so the outer catch can turn it into code
                        // 999 with a handler message. Any other failure is logged, the page fields
                        // become strCode "" and strName "catch", and it is then rethrown to the
                        // same outer catch.
                        if (exp is SessionException)
                            throw exp;

                        strCode = "";
                        strName = "catch";
                        log.Warn("枚举值保存错误：" + exp.Message + exp.StackTrace);
                        throw;
                    }
                }
            }
            catch (Exception exp)
            {
                // Every exception that reaches this point, including those rethrown by the inner
                // blocks, becomes Code "999" with the message the handler produces for it.
                string sMessage = Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(exp).GetMessage();
                context.Message = sMessage;
                context.Code = "999";
            }

            return context;
        }

        /// <summary>
        /// Returns 50 unless the service reports the enumeration as a free-value one; in that case
        /// the limit is the MaxLength of the free item design found by name.
        /// </summary>
        public int GetMaxNameLength(string enumid)
        {
            int maxlength = 50;
            if (myEnumService.IsFreeValuebyEnumId(enumid))
            {
                // The design is looked up by the enumeration name minus its first four characters,
                // using an enumeration loaded again by Id.
                string tablename = myEnumService.getEnum(enumid).Name.Substring(4);
                var design = ((IVoucherDesignService)Ufida.T.EAP.Aop.ServiceFactory.getService()).GetFreeItemInfoByName(tablename);
                maxlength = design.MaxLength;
            }

            return maxlength;
        }

        private void RegisterScript()
        {
            // Builds one script block that declares the page variables; strName is escaped for a
            // single-quoted literal, and all values pass through HtmlEncode.
            string strScript = "<script language='javascript'> ";
            strScript += "var strEnumName='" + HttpInterceptor.HtmlEncode(strEnumName) + "';";
            strScript += "var maxLength=" + HttpInterceptor.HtmlEncode(maxLength.ToString()) + ";";
            strScript += "var strCode='" + HttpInterceptor.HtmlEncode(strCode) + "';";
            strScript += "var strName='" + HttpInterceptor.HtmlEncode(strName.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("'", "\\'")) + "';";
            strScript += "var strID='" + HttpInterceptor.HtmlEncode(strID) + "';";
            // strLoadJavaScript is appended after the declarations, HtmlEncoded like the rest.
            strScript += HttpInterceptor.HtmlEncode(strLoadJavaScript);
            strScript += "</script>";

            // Registration uses the key "ThemeName", so if a block is already registered under
            // that key, this one is not added.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("ThemeName"))
                Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "ThemeName", strScript);
        }
    }
}
