/*
 * Serves an import dialog that takes one to three uploaded Excel files for the comma-separated
 * names in the voucherName query value. Page_PreLoad adds the controls, and Page_Load labels them
 * and shows or hides them by name. The client then calls btnImport_Click through AjaxPro, which
 * queues ImportData2 on a pooled thread and returns at once. ImportData2 runs BeginImport for each
 * name, using either SQL temp tables or parsed DTOs, and turns the outcome into a client script.
 * SetUploadResult caches that script under _cacheDataKey, GetUploadResult hands it to the polling
 * client once, and the operate logs and failure-log file name are cached separately for the log
 * dialog.
 */
using System;
using System.Web;
using System.Threading;
using System.Text;
using System.IO;
using FileInfo = System.IO.FileInfo;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data.SqlClient;
using Ufida.T.EAP.UIP.Base;
using BasePage = Ufida.T.EAP.UIP.Base.BasePage;
using Ufida.T.EAP.Domains;
using Ufida.T.UIP;
using Ufida.T.UIP.PublicTips;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.ErrorInfo;
using VoucherInfo = Ufida.T.EAP.SystemObject.VoucherInfo;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DTS.DTO;
using Lanmeria.EAP.RWS.UIP.App_Code;
using Ufida.T.EAP.DTOAndExcelTransfer;
using Ufida.T.BAP.Web.ImportExport;
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
using Ufida.T.EAP.Print.Interface;//导入模板打印服务
using Ufida.T.AA.DTO.PriceStrategy;
using System.Runtime.Remoting.Messaging;
using Ufida.T.EAP.Logging;
using System.Data.SqlClient;
using Lanmeria.EAP.RWS.Base;
using Lanmeria.EAP.RWS.Base.Contexts;
using Lanmeria.EAP.RWS.Base.Results;
using Newtonsoft.Json;
using Ufida.T.ST.Interface;

namespace Lanmeria.EAP.RWS.UIP.UA.ImportExport
{
    /// <summary>
    /// Client script calls btnImport_Click and GetUploadResult under this AjaxPro namespace.
    /// InitAjax registers the type on each page load, so those calls can be made from the rendered
    /// dialog.
    /// </summary>
    [AjaxPro.AjaxNamespace("ImportData")]
    public class ImportData : DialogPageBase
    {
        /// <summary>
        /// This matches ImportData2, so that method can run through BeginInvoke and EndInvoke.
        /// </summary>
        private delegate string ExecUploadHandler(FileUpload FileUpload1, FileUpload FileUpload2, FileUpload FileUpload3, IList<string> voucherNameList, object[] args);
        /// <summary>
        /// The service is obtained when the page object is built and cast with as, so it is null if
        /// the returned object is not an IInventoryService. Page_Load calls it only when the chosen
        /// name is Inventory, to decide whether free-item extraction may be ticked.
        /// </summary>
        IInventoryService iInventoryService = ServiceFactory.getService() as IInventoryService;
        /// <summary>
        /// This is the CSS display value sent to the client for the "remarkVisible" placeholder in
        /// Page_LoadComplete. It stays "none" unless Page_Load sees LM_DeliverTool and sets it to
        /// "block" before Page_LoadComplete runs.
        /// </summary>
        protected string remarkVisible = "none";
        /// <summary>
        /// The client click runs checkFileInfo and returns its result, so a false return from that
        /// client function stops the click before the import call is made.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button btnImport = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "btnImport", CssClass = "btn_normal", OnClientClick = "return checkFileInfo();" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Button hiddenbtn = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Button { ID = "hiddenbtn", CssClass = "btn_normal" };
        StringBuilder scriptInitCard = new StringBuilder();
        /// <summary>
        /// ScriptInitCard gives read and write access to the same StringBuilder held in
        /// scriptInitCard. Assigning it replaces the whole buffer rather than appending to it.
        /// </summary>
        public StringBuilder ScriptInitCard
        {
            get { return scriptInitCard; }
            set { scriptInitCard = value; }
        }
        /// <summary>
        /// The names are kept in the order they appear in the query value. That order matters
        /// because BeginImport pairs names with upload slots in reverse. btnImport_Click refills
        /// the list from the query string whenever it is empty at that point.
        /// </summary>
        IList<string> voucherNameList = new List<string>();

        /// <summary>
        /// This is the site's Templates folder. Uploaded copies are saved there, and BuildFileName
        /// expects the failure-log files named in its list, as well as the zip it writes, to sit in
        /// this folder.
        /// </summary>
        string templatePath = string.Empty;

        /// <summary>
        /// The background result is cached under this key. btnImport_Click writes it,
        /// SetUploadResult updates it and GetUploadResult reads and removes it.
        /// </summary>
        private const string _cacheDataKey = "importData";

        /// <summary>
        /// Every control is added here, before Page_Load runs, so Page_Load can set their text,
        /// visibility and checked state. The two route radio items are created without text, and
        /// Page_Load fills in their localized labels. The first item starts selected, so it is the
        /// posted choice unless the user picks the other one.
        /// </summary>
        protected override void Page_PreLoad()
        {

            var item1 = new ListItem();
            item1.Selected = true;
            var item2 = new ListItem();
            routeRadiolist.Items.Add(item1);
            routeRadiolist.Items.Add(item2);

            // These two rows hold the third and second upload controls with their titles. They get
            // a fixed height and relative positioning here, and Page_Load hides them when fewer
            // voucher names are given.
            detailDiv.AddStyle("position:relative; height:35px;");
            AddControls(detailDiv);
            AddControls(title3);
            AddControls(FileUpload3);
            classDiv.AddStyle("position:relative; height:35px;");
            AddControls(classDiv);
            AddControls(title2);
            AddControls(FileUpload2);
            AddControls(title1);
            AddControls(UpLoadControl1);
            AddControls(routeRadiolist);
            // Each option is given a visible style here. Whether it actually appears is decided
            // later in Page_Load through its Visible property, which is set per voucher name.
            checkbox.AddStyle("visibility: visible;");
            AddControls(checkbox);
            chkExtractFreeItems.AddStyle("visibility: visible;");
            AddControls(chkExtractFreeItems);
            checkboxOver.AddStyle("visibility: visible;");
            AddControls(checkboxOver);
            parCheck.AddStyle("visibility: visible;");
            AddControls(parCheck);
            projectCheck.AddStyle("visibility: visible;");
            AddControls(projectCheck);
            IsGenFreeItemGroup.AddStyle("visibility: visible;");
            AddControls(IsGenFreeItemGroup);
            AddControls(Remark1);
            AddControls(Remark2);
            AddControls(Remark3);
            AddControls(Remark4);
            AddControls(Remark5);
            AddControls(Remark6);
            AddControls(Remark7);
            // The import button is added after every option and remark label. The hidden button
            // carries the same localized caption and is added last.
            AddControls(btnImport);
            hiddenbtn.AddStyle("visibility: visible;");
            AddControls(hiddenbtn);
        }
        /// <summary>
        /// Page_LoadComplete runs after Page_Load has set remarkVisible, so the text replacement
        /// carries the value chosen for the current voucher name.
        /// </summary>
        protected override void Page_LoadComplete(PageLoadContext context)
        {
            // The result asks the client to replace the text of the "remarkVisible" element with
            // the display value, and then the base handler finishes the load.
            context.AddResults(new ReplaceTextResult
            {
                Id = "remarkVisible",
                Text = remarkVisible
            });
            base.Page_LoadComplete(context);
        }
        #region page method
        /// <summary>
        /// Page_Load reads voucherName from the query string, builds the upload rows for one, two
        /// or three names, and shows the options that match the chosen name. Any exception goes to
        /// HandleException and skips the rest of the setup, so controls later in the method keep
        /// their earlier state.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // If the query string has no voucherName, the Split below throws. The catch at the end
            // then hands that error to HandleException.
            try
            {
                //设置缓存
                this.Response.Buffer = true;
                // The past expiry dates and no-store keep the browser from reusing an old copy of
                // this dialog.
                Response.ExpiresAbsolute = System.DateTime.Now.AddDays(-1);
                // Both the absolute expiry and the cache policy expiry are set one day back, and
                // Expires is set to zero. Together they make the response expire at once.
                Response.Cache.SetExpires(System.DateTime.Now.AddDays(-1));
                Response.Expires = 0;
                Response.CacheControl = "no-cache";
                Response.Cache.SetNoStore();
                // Logs and the file name cached by an earlier run are dropped, so the dialog
                // starts without stale results.
                this.RemoveCache(cacheNameKey, "OperateLogs", false);
                this.RemoveCache(cacheNameKey, "FileName", false);


                // InitAjax handles its own failures, so a registration error does not reach the
                // catch of Page_Load.
                this.InitAjax();
                // templatePath is built from the physical root of the site plus a Templates
                // subfolder. GetServerExcelFullName builds it the same way.
                templatePath = this.Request.MapPath("~") + "\\Templates";
                string strDictClassName = string.Empty;
                string strDictDetailName = string.Empty;
                string invoiceType = string.Empty;
                // invoiceType starts as the whole query value. The switch below narrows it to a
                // single name, and the visibility checks that follow compare it against fixed
                // names.
                string voucherName = Request.QueryString["voucherName"];
                invoiceType = voucherName;

                // Option captions come from this page's local resources. Localized captions are
                // written on every load, including postbacks.
                checkbox.Text = this.GetLocalResourceObject("ClientTip_Common_CheckBox").ToString();//更改客户端提示信息---盘点详情导入覆盖重复数据
                checkboxOver.Text = this.GetLocalResourceObject("ClientTip_Common_Over").ToString();//更改客户端提示信息---盘点详情导入覆盖重复数据
                routeRadiolist.Items[0].Text = this.GetLocalResourceObject("ClientTip_Common_RadioList_1").ToString();//更改客户端提示信息---路线管理附加信息
                routeRadiolist.Items[1].Text = this.GetLocalResourceObject("ClientTip_Common_RadioList_2").ToString();//更改客户端提示信息---路线管理附加信息
                parCheck.Text = this.GetLocalResourceObject("ClientTip_Common_PartnerOver").ToString();//更改客户端提示信息---往来单位分类导入覆盖重复数据
                btnImport.Text = this.GetLocalResourceObject("ClientTip_Common_ImportData").ToString();//更改客户端提示信息---导入数据
                hiddenbtn.Text = this.GetLocalResourceObject("ClientTip_Common_ImportData").ToString();//更改客户端提示信息---导入数据
                IsGenFreeItemGroup.Text = this.GetLocalResourceObject("ClientTip_Common_GenFreeItemGroup").ToString();//更改客户端提示信息---根据自由项导入数据自动生成自由项组合
                chkExtractFreeItems.Text = this.GetLocalResourceObject("ClientTip_Common_ExtractFreeItems").ToString();//更改客户端提示信息---是否抽取自由项
                projectCheck.Text = this.GetLocalResourceObject("ClientTip_Common_ProjectOver").ToString();//项目档案导入覆盖重复数据

                // The number of comma-separated names, from 1 to 3, decides how many upload rows
                // are shown. Any other count leaves the row settings unchanged and voucherNameList
                // empty.
                string[] voucherArray = voucherName.Split(',');
                switch (voucherArray.Length)
                {
                    // With a single name, only the first upload row is shown, and its title is the
                    // plain data-path caption without a dictionary prefix.
                    case 1:
                        classDiv.Visible = false;
                        detailDiv.Visible = false;
                        invoiceType = voucherArray[0];
                        voucherNameList.Add(voucherArray[0]);
                        // title1 labels UpLoadControl1, the control that BeginImport pairs with
                        // the last voucher name in the list.
                        title1.Text = ResourceHelper.GetResourceValue("UA", "ClientTip_Common_DataPath");//数据导入文件路径
                        break;
                    case 2:
                        voucherNameList.Add(voucherArray[0]);
                        voucherNameList.Add(voucherArray[1]);
                        // With two names, the second one chooses the options shown below. With
                        // three names, the first one does.
                        invoiceType = voucherArray[1];
                        classDiv.Visible = true;
                        detailDiv.Visible = false;
                        // Only Inventory and Partner get detail and class captions. For any other
                        // second name, both prefixes stay empty and the two titles show only the
                        // data-path caption.
                        switch (invoiceType)
                        {
                            case "Inventory":
                                strDictDetailName = ResourceHelper.GetResourceValue("SysManage", "SysManage2135");
                                strDictClassName = ResourceHelper.GetResourceValue("Account", "Account1324");
                                break;
                            case "Partner":
                                strDictDetailName = ResourceHelper.GetResourceValue("SysManage", "SysManage2131");
                                strDictClassName = ResourceHelper.GetResourceValue("Account", "Account1323");
                                break;
                        }
                        title2.Text = strDictClassName + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_DataPath");//数据导入文件路径
                        title1.Text = strDictDetailName + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_DataPath");//数据导入文件路径
                        
                        // The extra left margin is added to UpLoadControl1 only in the two-file
                        // layout, where the class row is shown above it.
                        UpLoadControl1.Style.Add("margin-left", "24px;");
                        break;
                    // With three names, all three rows are shown. Their titles come from fixed
                    // Account resources, whatever the names are.
                    case 3:
                        voucherNameList.Add(voucherArray[0]);
                        voucherNameList.Add(voucherArray[1]);
                        voucherNameList.Add(voucherArray[2]);
                        invoiceType = voucherArray[0];
                        classDiv.Visible = true;
                        detailDiv.Visible = true;
                        // title3 labels FileUpload3, which BeginImport pairs with the first
                        // voucher name in the list.
                        title3.Text = ResourceHelper.GetResourceValue("Account", "Account2070") + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_DataPath");//数据导入文件路径
                        title2.Text = ResourceHelper.GetResourceValue("Account", "Account2071") + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_DataPath");//数据导入文件路径
                        title1.Text = ResourceHelper.GetResourceValue("Account", "Account2072") + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_DataPath");//数据导入文件路径
                        break;
                }

                // The overwrite checkbox and the free-item extraction option are shown only for
                // Inventory. Every other name hides both.
                if (!string.IsNullOrEmpty(invoiceType) && invoiceType == "Inventory")
                {
                    checkbox.Visible = true;
                    chkExtractFreeItems.Visible = true;
                    // Free-item extraction stays visible but cannot be ticked when the inventory
                    // service reports that free items are not in use.
                    if (!iInventoryService.IsStartUseFreeItems())
                    {
                        chkExtractFreeItems.Enabled = false;
                    }
                }
                else
                {
                    checkbox.Visible = false;
                    chkExtractFreeItems.Visible = false;
                }

                // This list decides only whether checkboxOver is shown. BeginImport reads the
                // posted value of checkboxOver for every name on the DTO path, but only for three
                // names on the temp-table path.
                if (invoiceType == "InventoryMutiCode"
                    || invoiceType == "InventoryPrice"
                    || invoiceType == "VendorInventoryPrice"
                    || invoiceType == "CustomerInventoryPrice"
                    || invoiceType == "DepartmentInventoryPrice"
                    || invoiceType == "PartnerClassPrice"
                    || invoiceType == "StoreInventoryPrice"
                    || invoiceType == "InventoryCountLevelPrice"
                    || invoiceType == "PartnerAddress"
                    || invoiceType == "OutSourcedVendorInventoryPrice"
                    || invoiceType == "CustomerInventoryClassDimensionForCustomerDiscount"
                    || invoiceType == "CustomerCorpBrandDimensionForCustomerDiscount"
                    || invoiceType == "CustomerAllInventoryDimensionForCustomerDiscount"
                    || invoiceType == "CustomerClassInvClassDimensionForCustomerDiscount"
                    || invoiceType == "CustomerClassCorpBrandDimensionForCustomerDiscount"
                    || invoiceType == "CustomerClassAllInvDimensionForCustomerDiscount"
                    || invoiceType == "Person"
                    || invoiceType == "LabourPriceSetting"
					 || invoiceType == "WarehousingLogisticsPriceSetting"
                    || invoiceType == "InventoryProcess")
                {
                    checkboxOver.Visible = true;
                }
                else
                {
                    checkboxOver.Visible = false;
                }

                // This is the default on the first load only. A postback keeps what the user
                // chose.
                if (!IsPostBack && invoiceType == "VendorInventoryPrice")
                {
                    checkboxOver.Checked = true;
                }

                // The route options appear only for RoutePlanVoucher. BeginImport compares the
                // posted radio value with the localized text of item 0 to decide whether the
                // import is "additional".
                if (invoiceType == "RoutePlanVoucher")
                {
                    // The font settings are added each time this runs, alongside the visibility
                    // change.
                    routeRadiolist.Visible = true;
                    routeRadiolist.Style.Add("font-size", "12px");
                    routeRadiolist.Style.Add("font-family", "Microsoft YaHei");
                }
                else
                {
                    routeRadiolist.Visible = false;
                }

                //添加判断 设置是否自动生成自由项组合
                if (invoiceType == "InventoryFreeItemsRange")
                {
                    // When this option is posted as checked for InventoryFreeItemsRange,
                    // BeginImport generates free-item groups after ImportData has returned.
                    IsGenFreeItemGroup.Visible = true;
                }
                else
                {
                    IsGenFreeItemGroup.Visible = false;
                }

                //添加往来单位覆盖导入判断
                if (invoiceType == "Partner")
                {
                    // parCheck is read on both import paths for Partner. It turns on overwrite on
                    // the temp-table path and sets ischeckPartner on each DTO on the DTO path.
                    parCheck.Visible = true;
                }
                else
                {
                    parCheck.Visible = false;
                }
                //添加项目档案覆盖导入判断
                if (invoiceType == "Project")
                {
                    // When projectCheck is posted as checked, BeginImport sets ischeckProject to
                    // true on every parsed DTO for Project.
                    projectCheck.Visible = true;
                }
                else
                {
                    projectCheck.Visible = false;
                }
                

                //车辆运费功能导入
                if (invoiceType == "LM_DeliverTool")
                {
                    // This block runs after the checkboxOver list above, so it is what makes the
                    // option visible for this name and unchecks it.
                    remarkVisible = "block";
                    checkboxOver.Visible = true;
                    checkboxOver.Checked = false;
                    // The remark texts are fixed literal strings rather than resource values. They
                    // describe the overwrite option and the input rules for this import.
                    Remark1.Text = "导入界面【覆盖导入】选项说明：";
                    Remark2.Text = "1、勾选，则根据EXCEL中的所有列内容（有值、无值），数据导入；";
                    Remark3.Text = "2、不勾选，则根据EXCEL中有值列内容，数据导入；";
                    Remark4.Text = "备注：";
                    Remark5.Text = "1、填写的仓库、物流网点、物流结算方式的编码无法匹配系统，则按无值处理；";
                    Remark6.Text = "2、重量、体积、运费、代收金额大于0时，才可导入进系统；";
                    Remark7.Text = "3、省份、城市、区域，导入时需填写正确省、市、区关联，省、市、区关联不正确无法导入；";
                    Remark1.Visible = true;
                    Remark2.Visible = true;
                    Remark3.Visible = true;
                    Remark4.Visible = true;
                    Remark5.Visible = true;
                    Remark6.Visible = true;
                    Remark7.Visible = true;
                }
                else
                {
                    // For every other name the seven remarks are hidden, and remarkVisible keeps
                    // its default of "none".
                    Remark1.Visible = false;
                    Remark2.Visible = false;
                    Remark3.Visible = false;
                    Remark4.Visible = false;
                    Remark5.Visible = false;
                    Remark6.Visible = false;
                    Remark7.Visible = false;
                }

                // A separate BasePage instance is created only to call RegCtlCss with this page as
                // the argument.
                BasePage bp = new Ufida.T.EAP.UIP.Base.BasePage();
                bp.RegCtlCss(this);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// GetServerExcelFullName returns a server path in Templates for a cleaned client file
        /// name. It deletes any file already at that path but does not create one, because the
        /// caller saves the upload there. It rebuilds templatePath itself, so the result does not
        /// depend on what Page_Load set on this page object.
        /// </summary>
        private string GetServerExcelFullName(string clientSideExcelName)
        {
            templatePath = this.Request.MapPath("~") + "\\Templates";
            // The tick prefix makes each saved upload name distinct, e.g.
            // "…\Templates\638000000000000000_data.xls". The existence check covers a repeat
            // within the same tick.
            string fileName = templatePath + "\\" + Convert.ToString(System.DateTime.Now.Ticks) + "_" + clientSideExcelName;
            // The existence check clears a leftover file that has the same tick and name, so the
            // SaveAs that follows writes into an empty slot.
            if (System.IO.File.Exists(fileName))
            {
                System.IO.File.Delete(fileName);
            }
            return fileName;
        }

        /// <summary>
        /// InitAjax registers this page type with AjaxPro so that client script can call the
        /// methods marked AjaxMethod. A failure is handed to the page exception handler.
        /// </summary>
        private void InitAjax()
        {
            try
            {
                // 注册Ajax， 以便在客户端javascript可以通过脚本使用得到相应的方法
                AjaxPro.Utility_RWS.RegisterTypeForAjax(typeof(ImportData));
            }
            catch (Exception e)
            {
                // The handler for the exception is chosen by the factory and applied to this page,
                // so Page_Load carries on afterwards.
                Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.
                    GetExceptionHandler(e).
                    Handle(this.Page);
            }
        }
        /// <summary>
        /// btnImport_Click queues the import on a pooled thread and returns straight away. Code "0"
        /// means only that the work was queued; the import's own result arrives later through
        /// GetUploadResult. Code "999", with the message, means queuing itself threw.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public PageLoadContext btnImport_Click()
        {
            PageLoadContext result = new PageLoadContext();
            // The result starts as "0" and changes only in the catch below.
            result.Code = "0";
            // When the list is empty, it is rebuilt from the same voucherName query value that
            // Page_Load splits.
            if (voucherNameList.Count == 0)
            {
                // Every comma-separated part is added, including empty parts. BeginImport skips an
                // empty name's import branches but still runs the sync call for it.
                foreach (string cc in Request.QueryString["voucherName"].Split(','))
                {
                    voucherNameList.Add(cc);
                }
            }
            // The session id and the current HttpContext are read here on the request thread. They
            // are passed in args because ImportData2 runs on a pool thread, where it sets both
            // again before doing any work.
            string sessionId = TPContext.Current.User.SessionID;
            HttpContext context = HttpContext.Current;
            // The args layout is fixed: index 0 holds the session id and index 1 holds the
            // HttpContext. ImportData2 reads them by these positions.
            object[] ob = new object[2] { sessionId, context };
            try
            {
                //回调函数：处理上传结果，上传结果保存在缓存中
                // This marker is written before the work is queued. Until SetUploadResult
                // replaces it, GetUploadResult hands "loading..." to the poller, so the client has
                // to treat that text as "not finished".
                SetCache(_cacheDataKey, _cacheDataKey, "loading...", false);
                // SetUploadResult is the completion callback, and no state object is passed. The
                // callback gets the delegate back through AsyncResult.AsyncDelegate so it can call
                // EndInvoke.
                new ExecUploadHandler(ImportData2).BeginInvoke(UpLoadControl1, FileUpload2, FileUpload3, voucherNameList, ob, SetUploadResult, null);
            }
            catch (Exception ex)
            {
                // Only a failure to queue the work is logged here. A failure inside the import is
                // turned into a script by ImportData2 or caught in SetUploadResult.
                logSrv.Error(ex.Message);
                logSrv.Error(ex.StackTrace);
                result.Code = "999";
                result.Message = ex.Message;
            }
            return result;
        }

        #endregion

        #region 导入数据
        /// <summary>
        /// ImportData2 runs on the pool thread and returns the client script that GetUploadResult
        /// later delivers. It stores the session id in the call context under "c_u_i_d" and sets
        /// HttpContext.Current from args before BeginImport, which reads the request's form, query
        /// string and files through HttpContext.Current.
        /// </summary>
        string ImportData2(FileUpload FileUpload1, FileUpload FileUpload2, FileUpload FileUpload3, IList<string> voucherNameList, object[] args)
        {
            // A null args, a null entry, or an array with fewer than two items skips the matching
            // setup step without any error.
            if (args != null)
            {
                if (args[0] != null)
                    CallContext.SetData("c_u_i_d", args[0].ToString());
                if (args.Length >= 2)
                {
                    if (args[1] != null)
                        HttpContext.Current = args[1] as HttpContext;
                }
            }
            // Files collects failure-log file names, and list collects one OperateLogs per
            // imported name. BeginImport fills both through its ref parameters.
            ArrayList Files = new ArrayList();
            List<Ufida.T.EAP.DTS.DTO.OperateLogs> list = new List<Ufida.T.EAP.DTS.DTO.OperateLogs>();//日志集合

            //导入成功默认的提示
            string result = "window.Talert('导入成功！',5);clickok={};";
            try
            {
                // BeginImport returns either an empty string or the error script of the first name
                // that failed. Names after a failed one are not imported.
                result = BeginImport(UpLoadControl1, this.FileUpload2, this.FileUpload3, ref Files, ref list, voucherNameList);
                // An empty string from BeginImport means no step returned an error script. Only
                // then are the logs collected and the log dialog script built.
                if (string.IsNullOrEmpty(result))
                {
                    result = BeginCalculateLogs(Files, list);
                }
            }
            catch (Exception ex)
            {
                // An exception that escapes BeginImport becomes an alert script, so the poller
                // still receives a result.
                result = HandleExceptionResult(ex);
            }
            return result;
        }
        /// <summary>
        /// BeginCalculateLogs caches the operate logs and a downloadable file name, then returns a
        /// script that opens the import log page as a modal dialog.
        /// </summary>
        private string BeginCalculateLogs(ArrayList files, List<Ufida.T.EAP.DTS.DTO.OperateLogs> list)
        {
            // With exactly one log file, its bare name is cached for download. With two or more,
            // they are zipped and the zip name is cached instead. With none, the name is empty.
            string fileName = files.Count > 0 ? files[0].ToString() : string.Empty;
            if (files.Count > 1)
            {
                // A tick prefix keeps each zip name distinct between runs, e.g.
                // "638000000000000000_<text>.zip".
                string zipName = System.DateTime.Now.Ticks.ToString() + "_" + ResourceHelper.GetResourceValue("Account", "Account1178") + ".zip";
                // The zip is written into Templates under the tick-prefixed name. Only the bare
                // zip name is cached, so the download side has to look in the same folder.
                string strFileName = templatePath + "\\" + zipName;
                // BuildFileName renames, zips and deletes the log files listed in files while it
                // holds a granule lock.
                BuildFileName(files, templatePath, strFileName);
                fileName = zipName;
            }
            // The operate logs and the file name are cached under cacheNameKey for the log dialog.
            // Page_Load removes both entries on each load, so a new page never sees the previous
            // run.
            SetCache(cacheNameKey, "OperateLogs", list, false);
            //把文件名放入缓存供下载使用
            SetCache(cacheNameKey, "FileName", fileName, false);
            // The script opens ImportOperateLog.aspx with needlog=false, passing this window as
            // the dialog argument. If the dialog returns null, or showModalDialog throws, the
            // client shows an information alert with the Account1453 text instead.
            return ("try{window.showModalDialog('SM/DTS/ImportOperateLog.aspx?needlog=false',self,'dialogWidth:540px; dialogHeight:400px;status:no;help:no;center:yes " +
                        "',function(flag){if(flag==null) " +
                        "{MessageBox.Alert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null);}});}" +
                        "catch(e){MessageBox.Alert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") + "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null);}");
        }
        /// <summary>
        /// BeginImport imports each voucher name in turn, using the temp-table path for a fixed set
        /// of names and the DTO path for every other non-empty name. It returns an empty string
        /// when every name finishes, or the error script of the first failure, leaving later names
        /// unimported. Failure-log file names go to files, and one OperateLogs per imported name
        /// goes to list.
        /// </summary>
        private string BeginImport(FileUpload FileUpload1, FileUpload FileUpload2, FileUpload FileUpload3, ref ArrayList files,
            ref List<Ufida.T.EAP.DTS.DTO.OperateLogs> list,
            IList<string> voucherNameList)
        {
            // resurn stays empty on success and is set only just before an error return.
            string resurn = string.Empty;
            string sheetName = string.Empty;
            string fileUpLoadPath = string.Empty;
            string strFileName = string.Empty;
            // key is the base of the mutex name that both import paths register under the
            // request's raw URL.
            string key = "SYS9102";
            string idBankAccount = null;
            // The files are read by position in Request.Files. Position 0 goes to UpLoadControl1,
            // 1 to FileUpload2 and 2 to FileUpload3.
            HttpFileCollection fileCollection = HttpContext.Current.Request.Files;
            // After each name, the sync call at the bottom of the loop runs before the next name
            // starts, unless the name was skipped by continue.
            for (int j = 0; j < voucherNameList.Count; j++)
            {
                string voucherName = voucherNameList[j];
                // index counts down from the list length, so names are matched to upload slots in
                // reverse. For ["A","B","C"], j=0 gives index 3 (third file, FileUpload3) and j=2
                // gives index 1 (first file, UpLoadControl1). The last voucher name always reads
                // Request.Files[0].
                int index = voucherNameList.Count - j;
                if (index == 1)
                {
                    UpLoadControl1.FileName = fileCollection[0].FileName;
                    // The posted stream is wrapped in a new posted-file object on the upload
                    // control, so the control's SaveAs writes that stream to the server path.
                    UpLoadControl1.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(fileCollection[0].FileName, "multiple/form-data", fileCollection[0].InputStream);
                    strFileName = UpLoadControl1.FileName;
                    // The client file name is reduced by GetCleanFileName before it reaches a
                    // server path. An empty result skips this voucher name entirely, including the
                    // sync call at the end of the loop.
                    strFileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(strFileName);
                    if (String.IsNullOrEmpty(strFileName))
                    {
                        continue;
                    }
                    // fileUpLoadPath is the server copy that both import paths read from. Each
                    // path deletes the copy once it is done with it.
                    fileUpLoadPath = GetServerExcelFullName(strFileName);
                    UpLoadControl1.SaveAs(fileUpLoadPath);
                }
                else if (index == 2)
                {
                    this.FileUpload2.FileName = fileCollection[1].FileName;
                    this.FileUpload2.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(fileCollection[0].FileName, "multiple/form-data", fileCollection[1].InputStream);
                    strFileName = this.FileUpload2.FileName;
                    strFileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(strFileName);
                    if (String.IsNullOrEmpty(strFileName))
                    {
                        continue;
                    }
                    fileUpLoadPath = GetServerExcelFullName(strFileName);
                    this.FileUpload2.SaveAs(fileUpLoadPath);
                }
                else if (index == 3)
                {
                    this.FileUpload3.FileName = fileCollection[2].FileName;
                    this.FileUpload3.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(fileCollection[0].FileName, "multiple/form-data", fileCollection[2].InputStream);
                    strFileName = this.FileUpload3.FileName;
                    strFileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(strFileName);
                    if (String.IsNullOrEmpty(strFileName))
                    {
                        continue;
                    }
                    fileUpLoadPath = GetServerExcelFullName(strFileName);
                    this.FileUpload3.SaveAs(fileUpLoadPath);
                }
                // The Title and MenuCode read from meta fill these two values. They name and code
                // the function mutex, whose code is the menu code with "01" appended; for example,
                // a menu code of X gives X01.
                string appfunctionname = string.Empty;
                string appfunctioncode = string.Empty;
                // The mutex service is fetched for each name. Both paths use it to register and
                // clear the function mutex.
                Ufida.T.EAP.Mutex.Interface.IMutex iMutex = ServiceFactory.getService() as Ufida.T.EAP.Mutex.Interface.IMutex;
                // These voucher names take the temp-table path, where the Excel rows are
                // bulk-copied into SQL temp tables and imported in two layers. All other non-empty
                // names go through the DTO path further down.
                if (voucherName == "Inventory" || voucherName == "Partner" || voucherName == "InventoryColumnImport" || voucherName == "InventoryPriceColumnImport"
                    || voucherName == "CustomerInventoryPrice" || voucherName == "InventoryPrice" || voucherName == "IntelligentRecDetail" || voucherName == "PartnerColumnImport"
                    || voucherName == "InventoryProcess")
                {
                    #region InventoryImport
                    //获取单据类型
                    Ufida.T.BAP.Web.ImportExport.ImportExportService importservice = new Ufida.T.BAP.Web.ImportExport.ImportExportService();
                    // The record type chooses both the ImportAndExport handler and the metadata
                    // that describe the sheet.
                    VoucherType voucherType = importservice.GetRecordType(voucherName);
                    //获取相应的ImportExport对象
                    ImportAndExport v = Ufida.T.BAP.Web.ImportExport.ImportExportFactory.GetImportExportService(voucherType, voucherName);
                    // When meta is null, both function values stay empty and
                    // RegisterFunctionByTask is skipped. ClearMutex is still called with those
                    // empty values on this path.
                    DTO meta = importservice.GetDetaMeta(voucherName, voucherType);
                    if (meta != null)
                    {
                        object fieldValue = meta.GetFieldValue("Title");
                        if (fieldValue != null)
                        {
                            appfunctionname = fieldValue.ToString();
                        }
                        object fieldValueCode = meta.GetFieldValue("MenuCode");
                        if (fieldValueCode != null)
                        {
                            appfunctioncode = fieldValueCode.ToString();
                        }
                    }
                    // On the temp-table path, isClear starts as true. It changes only when IsClear
                    // in the query string parses as a boolean, and Partner later forces it to
                    // false.
                    bool isClear = true;
                    // IsClear comes from the query string. A value that Convert.ToBoolean cannot
                    // parse is ignored, which keeps the default of true on this path.
                    if (HttpContext.Current.Request.QueryString["IsClear"] + string.Empty != string.Empty)
                    {
                        try
                        {
                            isClear = Convert.ToBoolean(HttpContext.Current.Request.QueryString["IsClear"]);
                        }
                        catch (Exception ex) { }
                    }
                    OperateLogs fLogs = null;
                    Dictionary<string, Dictionary<string, object>> tempVoucher;
                    Dictionary<string, List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> _columnMappingList;
                    // The dictionaries start out empty, so the Count checks in the finally block
                    // below skip DropTempTable for any layer that was never created.
                    Dictionary<string, string> mappCheckList = new Dictionary<string, string>();
                    Dictionary<string, string> mappCheckList2 = new Dictionary<string, string>();
                    // tabNames maps each table name to its first-layer temp table. _firstTableName
                    // holds the second-layer tables that are built only when the first layer has
                    // no failures.
                    Dictionary<string, string> tabNames = new Dictionary<string, string>();
                    Dictionary<string, string> _firstTableName = new Dictionary<string, string>();
                    Dictionary<string, Dictionary<string, object>> tempVoucher2;
                    Dictionary<string, List<System.Data.SqlClient.SqlBulkCopyColumnMapping>> _columnMappingList2 = new Dictionary<string, List<System.Data.SqlClient.SqlBulkCopyColumnMapping>>();
                    // idBankAccount is never assigned in this method, and concatenating null adds
                    // nothing, so the mutex name here is always "SYS9102".
                    string mutexName = key + idBankAccount;
                    try
                    {
                        // The mutex is registered before any temp table is created. Every exit
                        // from this branch cancels it and clears the function mutex, including the
                        // error returns.
                        MutextManager.RegisterMutex(HttpContext.Current.Request.RawUrl, mutexName);   //注册互斥
                        if (!string.IsNullOrWhiteSpace(appfunctionname) && !string.IsNullOrWhiteSpace(appfunctioncode)) //注册OA连接所需
                            iMutex.RegisterFunctionByTask(string.Empty, string.Format("{0}{1}", appfunctioncode, "01"), appfunctionname);
                        if (voucherName == "InventoryColumnImport" || voucherName == "InventoryPriceColumnImport" || voucherName == "PartnerColumnImport")
                        {
                            // Column-import variants first reshape meta from the uploaded sheet,
                            // so the temp tables built next follow the file's columns.
                            v.UpdateMetaDataForComlumnImport(fileUpLoadPath, meta, true);
                        }
                        // CreateTempTable builds the first-layer tables for the sheet and returns
                        // their names together with the bulk-copy column mappings.
                        // ExcelToTempTable then copies the rows using those mappings.
                        tabNames = v.CreateTempTable(meta, fileUpLoadPath, (int)voucherType, out tempVoucher, out mappCheckList2, out _columnMappingList);
                        v.ExcelToTempTable(meta, fileUpLoadPath, tabNames, _columnMappingList);

                    }
                    catch (Exception ex)
                    {
                        // A failure while creating or filling the temp tables returns at once.
                        // Tables created before the failure are not dropped on this return.
                        resurn = HandleExceptionResult(ex);
                        Ufida.T.UIP.MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, mutexName);
                        iMutex.ClearMutex(appfunctionname, string.Format("{0}{1}", appfunctioncode, "01"));
                        return resurn;
                    }
                    // txt receives the path of a failure-log file when one is written. It stays
                    // empty when no row failed.
                    string txt = string.Empty;
                    try
                    {
                        string model = voucherName;
                        // From here voucherName holds the table name taken from meta, because
                        // tabNames and _firstTableName are keyed by that name. model keeps the
                        // original voucher name for the import service.
                        if (voucherName == "Inventory" || voucherName == "Partner" || voucherName == "InventoryColumnImport" || voucherName == "PartnerColumnImport")
                        {
                            voucherName = ((DTO)meta as Ufida.T.EAP.SystemObject.VoucherInfo).Name;
                        }
                        if (voucherName == "InventoryPriceColumnImport")
                        {
                            voucherName = ((DTO)meta as Ufida.T.EAP.SystemObject.TongGrid.TableInfo).Name;
                        }

                        // BaseIOData builds the first-layer log and runs the import from the
                        // second-layer tables.
                        BaseIOData baseIOData = new BaseIOData();
                        //是否包含已存在的
                        bool Over = false;
                        // A checked HTML checkbox without a value attribute posts "on". An
                        // unchecked one is not posted at all, which gives null.
                        if (HttpContext.Current.Request.Form["checkbox"] != null
                            && HttpContext.Current.Request.Form["checkbox"].ToString().ToLower() == "on")
                        {
                            Over = true;
                        }
                        // checkboxOver turns on overwrite only for these three names on this path.
                        // checkbox and parCheck are read regardless of which page options were
                        // visible.
                        if (voucherName == "CustomerInventoryPrice"
                            || voucherName == "InventoryPrice"
                            || voucherName == "InventoryProcess")
                        {
                            if (HttpContext.Current.Request.Form["checkboxOver"] != null
                            && HttpContext.Current.Request.Form["checkboxOver"].ToString().ToLower() == "on")
                            {
                                Over = true;
                            }
                        }
                        if (voucherName == "Partner")
                        {
                            if (HttpContext.Current.Request.Form["parCheck"] != null
                              && HttpContext.Current.Request.Form["parCheck"].ToString().ToLower() == "on")
                            {
                                Over = true;
                            }
                            // Partner always imports with isClear false, whatever the IsClear
                            // query value.
                            isClear = false;
                        }
                        // forceover is always true on this path and is passed unchanged to both
                        // import calls.
                        bool forceover = true;
                        // The first-layer log stands as the result when that layer has failures.
                        // Otherwise the import call below replaces it.
                        fLogs = baseIOData.GennerateLogsForFirtTableLayer(voucherName, tabNames);
                        // This service only counts the failed rows of a temp table, here by the
                        // table name that tabNames holds for voucherName.
                        var _iInventoryService = ServiceFactory.getService() as Ufida.T.BAP.Base.IImportExport;
                        // The second layer is built only when the first-layer (varchar) temp table
                        // has no failed rows. Otherwise the failure log is written from the first
                        // layer and nothing is imported.
                        if (_iInventoryService.GetImportFailedCount(tabNames[voucherName]) == 0)
                        {
                            //二表层逻辑
                            _firstTableName = v.CreateSecondLayerTempTable(meta, fileUpLoadPath, (int)voucherType, out tempVoucher2, out mappCheckList, out _columnMappingList2);
                            v.TempTableToSecondLayerTempTable(meta, tabNames, _firstTableName, voucherName, voucherName, _columnMappingList, _columnMappingList2);
                            // Over chooses between ImportDataWithOverRecords and ImportData. Both
                            // branches read chkExtractFreeItems in the same way, and both pass
                            // model rather than the table name.
                            if (Over)
                            {
                                bool isExtractFreeItems = false;
                                if (HttpContext.Current.Request.Form["chkExtractFreeItems"] != null
                            && HttpContext.Current.Request.Form["chkExtractFreeItems"].ToString().ToLower() == "on")
                                {
                                    isExtractFreeItems = true;
                                }
                                fLogs = baseIOData.ImportDataWithOverRecords(model, _firstTableName, tempVoucher2, mappCheckList, isClear, forceover, isExtractFreeItems);
                            }
                            else
                            {
                                bool isExtractFreeItems = false;
                                if (HttpContext.Current.Request.Form["chkExtractFreeItems"] != null
                            && HttpContext.Current.Request.Form["chkExtractFreeItems"].ToString().ToLower() == "on")
                                {
                                    isExtractFreeItems = true;
                                }
                                fLogs = baseIOData.ImportData(model, _firstTableName, tempVoucher2, mappCheckList, isClear, forceover, isExtractFreeItems);
                            }
                            // Failures in the second layer produce a log file. With no failures,
                            // txt stays empty.
                            if (_iInventoryService.GetImportFailedCount(_firstTableName[voucherName]) > 0)
                                txt = v.GenerateFailLogNew(_firstTableName, voucherType, meta, fLogs);
                        }
                        else
                        {
                            // When the first layer already has failures, the log is generated from
                            // the varchar temp tables and no import is run.
                            txt = v.GenerateFailLogForVarcharTempTable(tabNames, voucherType, meta, fLogs);
                        }
                    }
                    catch (Exception ex)
                    {
                        // An import failure returns the error script. The finally block still
                        // drops both temp-table layers before the method returns.
                        resurn = HandleExceptionResult(ex);
                        MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, mutexName);
                        iMutex.ClearMutex(appfunctionname, string.Format("{0}{1}", appfunctioncode, "01"));
                        return resurn;
                    }
                    finally
                    {
                        // The temp tables are dropped in finally, so they also go away when the
                        // catch above returns early.
                        if (tabNames.Count != 0)
                            v.DropTempTable(tabNames);
                        if (_firstTableName.Count != 0)
                            v.DropTempTable(_firstTableName);
                    }
                    // The uploaded copy is removed only after the temp tables have been filled and
                    // dropped.
                    if (System.IO.File.Exists(fileUpLoadPath))
                    {
                        System.IO.File.Delete(fileUpLoadPath);
                    }
                    // The dialog title from meta replaces the title on the log, so the log dialog
                    // shows the function's caption.
                    if (meta != null)
                    {
                        object fieldValue = meta.GetFieldValue("Title");
                        if (fieldValue != null)
                        {
                            fLogs.Title = fieldValue.ToString();
                        }
                    }
                    // On the normal path the mutex is cancelled only after the temp tables have
                    // been dropped and the uploaded file deleted.
                    MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, mutexName);
                    iMutex.ClearMutex(appfunctionname, string.Format("{0}{1}", appfunctioncode, "01"));
                    // This keeps the part after the last backslash, e.g.
                    // "C:\site\Templates\123_Stock.xls" becomes "123_Stock.xls". An empty txt
                    // gives LastIndexOf = -1 and an empty name, which is not added to files.
                    string FileName = txt.Substring(txt.LastIndexOf('\\') + 1);
                    if (!string.IsNullOrEmpty(FileName))
                        files.Add(FileName);
                    // One log entry is added for each imported name, in loop order, whether or not
                    // rows failed.
                    list.Add(fLogs);
                    #endregion
                }
                else if (!string.IsNullOrEmpty(voucherName))
                {
                    #region 普通凭证模板导入
                    // On the DTO path, the sheet is parsed into DTOs, per-name flags are set on
                    // each DTO, and the whole list is passed to ImportData in one call.
                    Ufida.T.BAP.Web.ImportExport.ImportExportService importservice = new Ufida.T.BAP.Web.ImportExport.ImportExportService();
                    VoucherType voucherType = importservice.GetRecordType(voucherName);
                    ImportAndExport v = Ufida.T.BAP.Web.ImportExport.ImportExportFactory.GetImportExportService(voucherType, voucherName);

                    IList dtos = null;
                    VoucherInfo vInfo = null;
                    DTO meta = importservice.GetDetaMeta(voucherName, voucherType);
                    // vInfo is null when meta is not a VoucherInfo. ParseOperateLog then returns
                    // the logs unchanged.
                    vInfo = meta as VoucherInfo;
                    if (meta != null)
                    {
                        object fieldValue = meta.GetFieldValue("Title");
                        if (fieldValue != null)
                        {
                            appfunctionname = fieldValue.ToString();
                        }
                        object fieldValueCode = meta.GetFieldValue("MenuCode");
                        if (fieldValueCode != null)
                        {
                            appfunctioncode = fieldValueCode.ToString();
                        }
                    }
                    // On the DTO path isClear defaults to false. Only a parsable IsClear query
                    // value changes it.
                    bool isClear = false;

                    // IsGenFreeItemGroup is read from the posted form; it is used only for
                    // InventoryFreeItemsRange, after the import has finished.
                    bool isGenFIG = false;
                    if (HttpContext.Current.Request.Form["IsGenFreeItemGroup"] != null
                        && HttpContext.Current.Request.Form["IsGenFreeItemGroup"].ToString().ToLower() == "on")
                    {
                        isGenFIG = true;
                    }
                    // The start time is taken before parsing so that UpdateInventoryLocation can
                    // pick out the rows written by this import.
                    DateTime invLocationImportStart = DateTime.Now;
                    // The IsClear query value is named inventoryImportTime here. It is parsed as a
                    // boolean, and a value that cannot be parsed leaves isClear false.
                    string inventoryImportTime = HttpContext.Current.Request.QueryString["IsClear"];
                    if (inventoryImportTime + string.Empty != string.Empty)
                    {
                        try
                        {
                            isClear = Convert.ToBoolean(inventoryImportTime);
                        }
                        catch (Exception e)
                        { }
                    }
                    // Barcode imports never clear, whatever IsClear says.
                    if (voucherName.ToString().ToLower() == "inventorybarcode")
                    {
                        isClear = false;
                    }
                    // bankAccount stays empty when the query string has no IDBankAccount.
                    // BankCheckAccountVoucher rows then receive an empty account.
                    string bankAccount = string.Empty;
                    string bankAccountField = HttpContext.Current.Request.QueryString["IDBankAccount"];
                    if (bankAccountField + string.Empty != string.Empty)
                    {
                        try
                        {
                            bankAccount = Convert.ToString(bankAccountField);
                        }
                        catch (Exception e)
                        { }
                    }
                    // The finally block deletes the uploaded copy whether parsing succeeds or
                    // fails, so the file is gone before the import itself starts.
                    try
                    {
                        //解析Excel获取实体
                        dtos = v.TransferExcelToDTOS(meta, fileUpLoadPath, isClear, voucherType);
                        // The switch sets per-name values on each parsed DTO before the import.
                        // Items that are not DTOs are left as they are, and names without a case
                        // get no extra values.
                        switch (voucherName)
                        {
                            // Every Inventory row gets the same ischeckInventory value, taken from
                            // the posted checkbox.
                            case "Inventory":
                                bool ischeckInventory = false;
                                if (HttpContext.Current.Request.Form["checkbox"] != null
                                    && HttpContext.Current.Request.Form["checkbox"].ToString().ToLower() == "on")
                                {
                                    ischeckInventory = true;
                                }

                                for (int i = 0; i < dtos.Count; i++)
                                {
                                    if (dtos[i] is Ufida.T.EAP.Domains.DTO)
                                        (dtos[i] as Ufida.T.EAP.Domains.DTO).SetFieldValue("ischeckInventory", ischeckInventory);
                                }
                                break;
                            // Every bank reconciliation row takes the account from the query
                            // string, replacing any value that came from the sheet.
                            case "BankCheckAccountVoucher":
                                for (int i = 0; i < dtos.Count; i++)
                                {
                                    if (dtos[i] is Ufida.T.EAP.Domains.DTO)
                                        (dtos[i] as Ufida.T.EAP.Domains.DTO).SetFieldValue("idBankAccount", bankAccount);
                                }
                                break;
                            case "CashAccountDaily":
                                for (int i = 0; i < dtos.Count; i++)
                                {
                                    // Cash journal rows keep an idBankAccount read from the sheet.
                                    // Only rows without one take the account from the query
                                    // string.
                                    if (dtos[i] is Ufida.T.EAP.Domains.DTO && (dtos[i] as Ufida.T.EAP.Domains.DTO).GetFieldValue("idBankAccount") == null)
                                        (dtos[i] as Ufida.T.EAP.Domains.DTO).SetFieldValue("idBankAccount", bankAccount);
                                }
                                break;
                            // Every Partner row gets ischeckPartner from the posted parCheck
                            // value.
                            case "Partner":
                                bool ischeckPartner = false;
                                if (HttpContext.Current.Request.Form["parCheck"] != null
                                    && HttpContext.Current.Request.Form["parCheck"].ToString().ToLower() == "on")
                                {
                                    ischeckPartner = true;
                                }

                                for (int i = 0; i < dtos.Count; i++)
                                {
                                    if (dtos[i] is Ufida.T.EAP.Domains.DTO)
                                        (dtos[i] as Ufida.T.EAP.Domains.DTO).SetFieldValue("ischeckPartner", ischeckPartner);
                                }
                                break;
                            // Every barcode row receives the same dictionary of solutions and
                            // their field names, which the service returns in a single call.
                            case "InventoryBarCode":
                                //获取所有解决方案
                                Dictionary<string, List<string>> AllSolutions = v.GetlAllSolutionSandFields();
                                for (int i = 0; i < dtos.Count; i++)
                                {
                                    if (dtos[i] is Ufida.T.EAP.Domains.DTO)
                                        (dtos[i] as Ufida.T.EAP.Domains.DTO).SetFieldValue("allsolutions", AllSolutions);//料品条码不同的解决方案下面的字段不一样，所以把所有解决方案下面的字段传递过去
                                }
                                break;
                            // Every Project row gets ischeckProject, which is true only when
                            // projectCheck was posted as "on".
                            case "Project":
                                 bool ischeckProject = false;
                                 if (HttpContext.Current.Request.Form["projectCheck"] != null
                                     && HttpContext.Current.Request.Form["projectCheck"].ToString().ToLower() == "on")
                                 {
                                     ischeckProject = true;
                                 }

                                 for (int i = 0; i < dtos.Count; i++)
                                 {
                                     if (dtos[i] is Ufida.T.EAP.Domains.DTO)
                                         (dtos[i] as Ufida.T.EAP.Domains.DTO).SetFieldValue("ischeckProject", ischeckProject);
                                 }
                                 break;
                                    
                            // These five price names share one lookup. The inventory unit barcode
                            // dictionary is fetched once and set on every row.
                            case "DepartmentInventoryPrice":
                            case "VendorInventoryPrice":
                            case "PartnerClassPrice":
                            case "StoreInventoryPrice":
                            case "InventoryCountLevelPrice":
                                // The dictionary comes from the price strategy service, which is
                                // fetched through ServiceFactory and cast here.
                                Dictionary<string, string> InventotyUnitBarCode = (ServiceFactory.getService() as Ufida.T.AA.Interface.PriceStrategy.IPriceStrategyService).GetInventotyUnitBarCodeDic();
                                for (int i = 0; i < dtos.Count; i++)
                                {
                                    if (dtos[i] is Ufida.T.EAP.Domains.DTO)
                                        (dtos[i] as Ufida.T.EAP.Domains.DTO).SetFieldValue("InventotyUnitBarCode", InventotyUnitBarCode);
                                }
                                break;
                            // For RoutePlanVoucher, the store times on each detail row are reduced
                            // to a time of day, and each plan is flagged with Additional.
                            case "RoutePlanVoucher":
                                bool isadditional = false;
                                // The posted radio value is the localized text of item 0. A match
                                // means "additional"; anything else, including no selection, means
                                // false.
                                if (HttpContext.Current.Request.Form["routeRadiolist"] != null
                                     && HttpContext.Current.Request.Form["routeRadiolist"].ToString() == this.GetLocalResourceObject("ClientTip_Common_RadioList_1").ToString())
                                {
                                    isadditional = true;
                                }
                                for (int i = 0; i < dtos.Count; i++)
                                {
                                    if (dtos[i] is Ufida.T.EAP.Domains.DTO)
                                    {
                                        RoutePlanDTO data = dtos[i] as RoutePlanDTO;
                                        if (data.RoutePlanDetailDTOs != null)
                                        {
                                            foreach (var item in data.RoutePlanDetailDTOs)
                                            {
                                                // Each time is parsed into a DateTime and only its
                                                // time of day is kept. For example, "08:30" becomes
                                                // "08:30:00". A value that cannot be parsed throws,
                                                // and the catch below turns that into an error
                                                // script.
                                                if (item.InStoreTime != null)
                                                    item.InStoreTime = DateTime.Parse(item.InStoreTime).TimeOfDay.ToString();
                                                if (item.LeveStoreTime != null)
                                                    item.LeveStoreTime = DateTime.Parse(item.LeveStoreTime).TimeOfDay.ToString();
                                            }
                                        }
                                        if (data != null) data.SetFieldValue("Additional", isadditional);
                                    }
                                }

                                break;
                        }

                    }

                    catch (Exception ex)
                    {
                        resurn = HandleExceptionResult(ex);
                        return resurn;
                    }
                    finally
                    {
                        if (System.IO.File.Exists(fileUpLoadPath))
                        {
                            System.IO.File.Delete(fileUpLoadPath);
                        }
                    }
                    // mutexName resolves to the same "SYS9102" as on the temp-table path, because
                    // idBankAccount is null here as well.
                    OperateLogs fLogs = null;
                    string mutexName = key + idBankAccount;
                    try
                    {
                        // The mutex is registered only after parsing, so a file that fails to
                        // parse never holds it.
                        MutextManager.RegisterMutex(HttpContext.Current.Request.RawUrl, mutexName);
                        if (!string.IsNullOrWhiteSpace(appfunctionname) && !string.IsNullOrWhiteSpace(appfunctioncode)) //注册OA连接所需
                            iMutex.RegisterFunctionByTask(string.Empty, string.Format("{0}{1}", appfunctioncode, "01"), appfunctionname);
                        // Every DTO is marked with an import source of "Voucher" before ImportData
                        // is called, so the import can tell that the rows came from a file.
                        for (int i = 0; i < dtos.Count; i++)
                        {
                            Ufida.T.EAP.Domains.DTO item = dtos[i] as Ufida.T.EAP.Domains.DTO;
                            //添加是否为导入的标记，插入ImportTime字段使用
                            if (item != null) item.SetFieldValue("Import_SourceType", "Voucher");//修改为字段值设置
                        }
                        // checkboxOver is read for any name on this path, whether or not Page_Load
                        // showed it.
                        bool ischeckover = false;
                        if (HttpContext.Current.Request.Form["checkboxOver"] != null
                            && HttpContext.Current.Request.Form["checkboxOver"].ToString().ToLower() == "on")
                        {
                            ischeckover = true;
                        }
                        if (ischeckover)
                        {
                            // The extra true asks the service to overwrite existing records. It is
                            // passed only when checkboxOver was posted as checked.
                            fLogs = importservice.ImportData(meta, voucherName, dtos, true, true);
                        }
                        else
                        {
                            fLogs = importservice.ImportData(meta, voucherName, dtos, true);
                        }
                        // These follow-up steps run only after ImportData has returned and only
                        // for their own voucher name.
                        if (voucherName == "PartnerAddress")
                        {
                            v.UpdateDefaultAddress(dtos);
                        }
                        if (voucherName == "InventoryFreeItemsRange")
                        {
                            //执行自由项组合被选中了，
                            if (isGenFIG)
                            {
                                (ServiceFactory.getService() as IInventoryService).GennerateFreeItemGroupAfterImport(dtos);
                            }
                        }

                        if (voucherName == "BOM")
                        {
                            v.UpdateBomForImportedVersion(dtos);
                        }
                        if (voucherName == "InvLocation")
                        {
                            v.UpdateInventoryLocation(invLocationImportStart);
                        }
                        MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, mutexName);
                        if (!string.IsNullOrWhiteSpace(appfunctionname) && !string.IsNullOrWhiteSpace(appfunctioncode))
                            iMutex.ClearMutex(appfunctionname, string.Format("{0}{1}", appfunctioncode, "01"));
                    }
                    catch (Exception ex)
                    {
                        resurn = HandleExceptionResult(ex);
                        MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, mutexName);
                        if (!string.IsNullOrWhiteSpace(appfunctionname) && !string.IsNullOrWhiteSpace(appfunctioncode))
                            iMutex.ClearMutex(appfunctionname, string.Format("{0}{1}", appfunctioncode, "01"));
                        return resurn;
                    }
                    // A run with no failures and at least one row adds no log file. An empty sheet
                    // falls into the else branch, whose empty file name is not added.
                    if (fLogs.Count == 0 && dtos.Count != 0)
                    {
                        // A clean run adds no log file. Field-type vouchers still pass through
                        // ParseOperateLog, which leaves an empty log unchanged.
                        if (voucherType == VoucherType.VoucherType_Field)
                        {
                            fLogs = ParseOperateLog(vInfo, fLogs);
                        }
                    }
                    else
                    {
                        // txt stays empty when there are no failures, so an empty sheet writes an
                        // empty FileName into the session and adds nothing to files.
                        string txt = string.Empty;
                        if (fLogs.Count > 0)
                            txt = v.GenerateFailLog(fLogs, voucherType, meta);
                        // The bare file name is the text after the last backslash. For example,
                        // "C:\site\Templates\123_Order.xls" gives "123_Order.xls".
                        string FileName = txt.Substring(txt.LastIndexOf('\\') + 1);
                        if (!string.IsNullOrEmpty(FileName))
                            files.Add(FileName);
                        //把文件ID和文件名插入session供下载使用，
                        TPContext.Current.Session["FileName"] = FileName;//多凭证导入场景下会存在刷新issue,所以这里缓存改为session级别的
                        // For field-type vouchers, a single row-level failure may be expanded into
                        // one entry per child row before it is added to list.
                        if (voucherType == VoucherType.VoucherType_Field)
                        {
                            fLogs = ParseOperateLog(vInfo, fLogs);
                        }
                    }
                    // As on the other path, the dialog title from meta overwrites the log title
                    // before the log is added to list.
                    if (meta != null)
                    {
                        object fieldValue = meta.GetFieldValue("Title");
                        if (fieldValue != null)
                        {
                            fLogs.Title = fieldValue.ToString();
                        }
                    }
                    list.Add(fLogs);
                    // The mutex is cancelled again on the normal path; the try block above has
                    // already cancelled it once.
                    MutextManager.CancelMutex(HttpContext.Current.Request.RawUrl, mutexName);
                    if (!string.IsNullOrWhiteSpace(appfunctionname) && !string.IsNullOrWhiteSpace(appfunctioncode))
                        iMutex.ClearMutex(appfunctionname, string.Format("{0}{1}", appfunctioncode, "01"));
                    #endregion
                }
                (ServiceFactory.getService() as ISyncDataCommonService).SyncDataForImport(voucherName);
            }
            // resurn is still empty here only when no name took an error return.
            return resurn;
        }


        /// <summary>
        /// SetUploadResult is the completion callback and runs on the pool thread. It takes the
        /// script returned by ImportData2 and overwrites the "loading..." marker in the cache. When
        /// EndInvoke throws, the error is logged and the marker stays in place.
        /// </summary>
        private void SetUploadResult(IAsyncResult callBack)
        {
            try
            {
                // EndInvoke returns the script from ImportData2, or rethrows an exception raised
                // on the worker. In that case the cache keeps "loading...".
                var issueHandler = (callBack as AsyncResult).AsyncDelegate as ExecUploadHandler;
                //获取异步处理后的结果 
                string result = issueHandler.EndInvoke(callBack);

                //关闭线程，系统自动将线程重新放回到线程池中。
                callBack.AsyncWaitHandle.Close();

                //将处理的结果重新保存到缓存中。
                SetCache(_cacheDataKey, _cacheDataKey, result, false);
            }
            catch (Exception ex)
            {
                // Both the message and the stack trace are logged, and then the wait handle is
                // closed in its own try, so a second failure is only logged.
                logSrv.Error(ex.Message);
                logSrv.Error(ex.StackTrace);
                try
                {
                    //关闭线程，系统自动将线程重新放回到线程池中。
                    callBack.AsyncWaitHandle.Close();
                }
                catch (Exception exc)
                {
                    logSrv.Error(exc.Message);
                    logSrv.Error(exc.StackTrace);
                }
            }
        }

        /// <summary>
        /// 获取上传结果，如果有结果，返回结果；没有结果返回空字符串
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string GetUploadResult()
        {
            try
            {
                // A non-null entry is removed once read, so each result is delivered a single
                // time. Later polls get an empty string.
                object uploadResult = GetCache(_cacheDataKey, _cacheDataKey, false);
                if (uploadResult != null)
                {
                    //将返回的结果放入缓存，发送到客户端则将缓存清空。
                    RemoveCache(_cacheDataKey, false);
                    return uploadResult.ToString();
                }
                // An empty string means there is no result yet, or that it was already delivered.
                // "loading..." is a non-null value and is handed over like a result.
                return string.Empty;
            }
            catch (Exception ex)
            {
                // The exception message is returned as if it were a result script.
                return ex.Message;
            }
        }

        /// <summary>
        /// BuildFileName renames each listed log file by stripping its prefix, zips the renamed
        /// files into fName inside path, and deletes them afterwards. All of this runs while the
        /// named granule lock is held, and the lock is released in finally even when a rename or
        /// the zip throws.
        /// </summary>
        private void BuildFileName(ArrayList files, string path, string fName)
        {
            // The granule lock service is fetched from ServiceFactory and cast directly, so a
            // different service type throws here.
            Ufida.T.EAP.Interface.IGranuleLockService Ilock = (Ufida.T.EAP.Interface.IGranuleLockService)ServiceFactory.getService();

            bool hasLock = true;

            // This waits in 10 ms steps, with no limit, until the named granule lock is free.
            // Every dialog import that renames and zips into the shared Templates folder is
            // serialized on "ImportReNameForDialogImport".
            while (hasLock)
            {
                string lockCode = "ImportReNameForDialogImport";
                string lockType = null;
                // IsLocked fills lockType by reference, and that value is passed to AddLock once
                // the lock is free.
                if (Ilock.IsLocked(lockCode, ref lockType))
                {
                    System.Threading.Thread.Sleep(10);

                }
                else
                {
                    //加锁
                    hasLock = false;

                    // The lock is taken before any file is renamed. hasLock is cleared first so
                    // the loop ends after this pass.
                    Ilock.AddLock(lockCode, lockType);

                    //目标文件存在是先删除掉
                    try
                    {
                        //返沪生改文件名
                        for (int i = 0; i < files.Count; i++)
                        {
                            string source = path + "\\" + files[i].ToString();
                            FileInfo f = new FileInfo(source);
                            // This drops everything up to and including the first "_". For
                            // example, "638123_Stock.xls" becomes "Stock.xls". A name without "_"
                            // gives IndexOf = -1, so Substring(0) keeps it whole.
                            string strFileName = f.Name.Substring(f.Name.IndexOf("_") + 1);
                            string dest = path + "\\" + strFileName;
                            // Any existing file with the target name is deleted first, because
                            // File.Move throws when the destination exists.
                            if (File.Exists(dest))
                            {
                                File.Delete(dest);
                            }
                            System.IO.File.Move(source, dest);
                            // Each entry is replaced with the full destination path. The zipper
                            // reads these paths, and the files are deleted right after zipping.
                            files[i] = dest;
                        }

                        //生成压缩包

                        if (files.Count > 0)
                        {
                            // The zipper gets the folder, the list of full destination paths and
                            // the target zip name. It writes the zip before the renamed source
                            // files are deleted.
                            Zip.Utility.ZIPPER zippy = new Zip.Utility.ZIPPER();
                            zippy.FolderToZIP = path;
                            zippy.FileNamesToZIP = files;
                            zippy.FileNameZipped = fName;
                            zippy.ZipFiles();
                            foreach (String fileName in files)
                            {
                                File.Delete(fileName);
                            }
                            // The zipper is disposed after the renamed files have been deleted.
                            zippy.Dispose();
                        }
                    }
                    finally
                    {
                        //解锁
                        Ilock.ReleaseLock(lockCode);
                    }
                }
            }
        }

        /// <summary>
        /// ParseOperateLog expands a single "TableFrist" failure into one entry per child row, so
        /// the log dialog lists each row. For example, a voucher with two tables holding 3 and 2
        /// child rows gives 5 entries with the same message. SucceedCount and VoucherName are
        /// copied to the new log, but Title is not, because the caller sets it afterwards.
        /// </summary>
        private OperateLogs ParseOperateLog(VoucherInfo vInfo, OperateLogs oLogs)
        {
            // Only a single failure whose DTO is flagged "TableFrist" is expanded. It becomes one
            // log entry per child row across all tables, and each entry carries the same message.
            // Every other log is returned unchanged.
            if (oLogs.Count == 1)
            {
                DTO dto = oLogs[0].Dto;
                object fieldValue = dto.GetFieldValue("TableFrist");
                if (fieldValue != null && Convert.ToBoolean(fieldValue) && vInfo != null)
                {
                    // A new log is built instead of changing the old one, so the caller's log
                    // keeps its single entry.
                    OperateLogs oLogsForTableFirst = new OperateLogs();
                    oLogsForTableFirst.SucceedCount = oLogs.SucceedCount;
                    oLogsForTableFirst.VoucherName = oLogs.VoucherName;
                    // The tables are visited in the order of vInfo.Tables, and each table's
                    // children are read through its ParentFieldName.
                    foreach (TableInfo tInfo in vInfo.Tables)
                    {
                        foreach (DTO childDto in DTOHelper.GetChildList(dto, tInfo.ParentFieldName))
                        {
                            oLogsForTableFirst.Add(new Ufida.T.EAP.DTS.DTO.FailLogDTO(oLogs[0].FailMsg, childDto));
                        }
                    }
                    return oLogsForTableFirst;
                }
            }
            // Logs with zero or several entries, or one entry without the flag, or a null vInfo,
            // come back as the same object.
            return oLogs;
        }
        #endregion

        #region 前台状态控制
        /// <summary>
        /// ThemeName returns the skin name held in the session, or "Ufida" when the session has
        /// none.
        /// </summary>
        public string ThemeName
        {
            get
            {
                if (TPContext.Current.Session["Skin"] != null)
                {
                    return TPContext.Current.Session["Skin"].ToString();
                }
                // "Ufida" is the theme used when the session has no skin set.
                return "Ufida";
            }
        }
        private void SetControlsStyle()
        {
        }

        #endregion

        /// <summary>
        /// 异常处理
        /// </summary>
        /// <param name="e"></param>
        protected void HandleException(Exception e)
        {
            // The handler chosen for the exception's type is applied to this page.
            // HandleExceptionResult calls it before building its alert script.
            Ufida.T.UIP.Base.ExceptionHandler.ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
        }

        /// <summary>
        /// The logger is named "UA_ImportData". btnImport_Click and SetUploadResult write error
        /// messages and stack traces to it.
        /// </summary>
        private ILog logSrv = LogManager.GetLogger("UA_ImportData");
        #region 界面上的一些组件
        /// <summary>
        /// These IDs double as the posted form keys. BeginImport reads Request.Form["checkbox"],
        /// ["checkboxOver"], ["parCheck"] and the others by these exact names, so changing an ID
        /// breaks that lookup.
        /// </summary>
        private readonly HtmlGenericControl detailDiv = new HtmlGenericControl("div") { ID = "detailDiv" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label title3 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "title3" };
        private readonly FileUpload FileUpload3 = new FileUpload { ID = "FileUpload3" };
        private readonly HtmlGenericControl classDiv = new HtmlGenericControl("div") { ID = "classDiv" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label title2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "title2" };
        private readonly FileUpload FileUpload2 = new FileUpload { ID = "FileUpload2" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label title1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "title1" };
        /// <summary>
        /// UpLoadControl1 is the first upload row. BeginImport pairs it with Request.Files[0] and
        /// with the last voucher name.
        /// </summary>
        private readonly FileUpload UpLoadControl1 = new FileUpload { ID = "UpLoadControl1" };
        private readonly RadioButtonList routeRadiolist = new RadioButtonList { ID = "routeRadiolist" };
        /// <summary>
        /// Each checkbox is read as checked only when its posted value, lowercased, equals "on".
        /// </summary>
        private readonly CheckBox checkbox = new CheckBox { ID = "checkbox" };
        private readonly CheckBox chkExtractFreeItems = new CheckBox { ID = "chkExtractFreeItems" };
        private readonly CheckBox checkboxOver = new CheckBox { ID = "checkboxOver" };
        private readonly CheckBox parCheck = new CheckBox { ID = "parCheck" };
        private readonly CheckBox projectCheck = new CheckBox { ID = "projectCheck" };
        private readonly CheckBox IsGenFreeItemGroup = new CheckBox { ID = "IsGenFreeItemGroup" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Remark1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Remark1" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Remark2 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Remark2" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Remark3 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Remark3" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Remark4 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Remark4" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Remark5 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Remark5" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Remark6 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Remark6" };
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.Label Remark7 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.Label { ID = "Remark7" };
        #endregion
        #region 对外服务  导入成功  加载导入日志界面

        /// <summary>
        /// cacheNameKey groups the "OperateLogs" and "FileName" entries that BeginCalculateLogs
        /// writes and Page_Load removes.
        /// </summary>
        private const String cacheNameKey = "importlogs";
        #endregion

        /// <summary>
        /// HandleExceptionResult hands the exception to the page handler, then builds an alert
        /// script from the most specific message available. Every branch also resets clickok on the
        /// client to an empty object.
        /// </summary>
        private string HandleExceptionResult(Exception ex)
        {
            //处理导入异常时，则需要清除缓存的日志信息and将文件名设置null;
            HandleException(ex);
            string result;

            // Exceptions are matched by type name, so a subclass with a different name falls to
            // the generic message.
            if (ex.GetType().Name.Equals("BusinessException"))
            {
                // The message is JavaScript-string encoded because it is placed inside a quoted
                // alert script that the client runs.
                result = " window.Talert('" + HttpUtility.JavaScriptStringEncode(((BusinessException)ex).DetailMessage) + "', 5);clickok={};";
            }
            else if (ex.GetType().Name.Equals("MutexException"))
            {
                result = " window.Talert('" + HttpUtility.JavaScriptStringEncode(((MutexException)ex).MutexMessage) + "', 5);clickok={};";
            }
            else
            {
                result = " window.Talert('" + HttpUtility.JavaScriptStringEncode(ex.Message) + "', 5);clickok={};";
            }
            // The returned script replaces any earlier result, and callers return it straight
            // away, which ends the import run.
            return result;
        }

    }
}
