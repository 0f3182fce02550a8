/*
 * Renders an Excel import panel and, through an AjaxPro method, takes one uploaded .xls or .xlsx
 * file, saves it under a Templates folder beneath the site root and imports it as records of the
 * kind named by the request's vName value. Page_Load sets the titles and shows or hides option
 * controls according to VoucherName. The click handler then reads those controls' checked state to
 * decide how to import. Inventory and Partner go through a two-layer temp-table route guarded by a
 * mutex, while every other kind is turned into a DTO list and handed to InsertData. Both routes
 * end by caching the operation logs and the failure-log file name under one cache key, then
 * returning script that opens the log dialog.
 */
namespace Lanmeria.EAP.RWS.UIP.Portal.Init.Initialization
{
    #region 引用库

    using ICSharpCode.SharpZipLib.Zip;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.IO;
    using System.Web;

    using Ufida.T.BAP.Web.ImportExport;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.DataStruct.AttributeBase;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.Domains;
    using Ufida.T.EAP.DTOAndExcelTransfer;
    using Ufida.T.EAP.DTS.DTO;
    using Ufida.T.EAP.DTS.Interface;
    using Ufida.T.EAP.ErrorInfo;
    using VoucherInfo = Ufida.T.EAP.SystemObject.VoucherInfo;
    using Ufida.T.EAP.Interface;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.EAP.UIP.Base;
    using Ufida.T.EAP.Metadata.Interface;
    using Ufida.T.DependencyInjection;
    using Lanmeria.EAP.RWS.Base.Contexts;
    using Ufida.T.AA.Interface;
    using Ufida.T.ST.UIP;
    using Lanmeria.EAP.RWS.Base;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.TSystem.Web;
    using Lanmeria.EAP.TSystem.Web.UI.WebControls;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Ufida.T.AA.Utility;
    using Ufida.T.EAP.CommonDTO;
    using Ufida.T.SM.CommonInterface;
    using Ufida.T.AA.Filter.DTO.NParam;
    #endregion

    /// <summary>
    /// Ascx control for the import panel. Its controls are built as readonly field initialisers,
    /// get their resource text in Control_PreLoad, and have their visibility decided in Page_Load.
    /// </summary>
    public class InitializationImport : PageAscx
    {
        #region 页面控件

        private readonly Label LabelTitle = new Label
        {
            ID = "LabelTitle"
        };

        private readonly Label LabelContent = new Label
        {
            ID = "LabelContent"
        };

        /// <summary>
        /// Reassigned on every click from the first file in the posted request, then used to save
        /// that file to disk.
        /// </summary>
        private readonly Lanmeria.EAP.TSystem.Web.UI.WebControls.FileUpload FileUpload1 = new Lanmeria.EAP.TSystem.Web.UI.WebControls.FileUpload()
        {
            ID = "FileUpload1"
        };

        /// <summary>
        /// UseSubmitBehavior is false on this button; the import itself runs through the AjaxPro
        /// method ButtImport_Click.
        /// </summary>
        private readonly Button ButtImport = new Button
        {
            ID = "ButtImport",
            CssClass = "btn_normal",
            UseSubmitBehavior = false
        };

        /// <summary>
        /// This control and the radio buttons and checkbox after it start hidden. Page_Load shows
        /// them only for the four voucher names checked there, and the click handler reads them
        /// only for those same names.
        /// </summary>
        private readonly Label lbAutoCode = new Label
        {
            ID = "lbAutoCode",
            Visible = false
        };

        /// <summary>
        /// Shares the AutoCode group with rbtnNewCode and starts checked, so IsAutoNewCode is
        /// written as false unless the user picks rbtnNewCode.
        /// </summary>
        private readonly RadioButton rbtnDataCode = new RadioButton
        {
            ID = "rbtnDataCode",
            Checked = true,
            Visible = false,
            GroupName = "AutoCode"
        };

        private readonly RadioButton rbtnNewCode = new RadioButton
        {
            ID = "rbtnNewCode",
            Visible = false,
            GroupName = "AutoCode"
        };

        private readonly Label lbNoArchives = new Label
        {
            ID = "lbNoArchives",
            Visible = false
        };

        /// <summary>
        /// Starts checked, so each DTO gets IsClear true unless btnVouNotImport, in the same
        /// NoArchives group, is chosen.
        /// </summary>
        private readonly RadioButton btnVouClear = new RadioButton
        {
            ID = "btnVouClear",
            Checked = true,
            Visible = false,
            GroupName = "NoArchives"
        };

        private readonly 
            RadioButton btnVouNotImport = new RadioButton
        {
            ID = "btnVouNotImport",
            Visible = false,
            GroupName = "NoArchives"
        };

        /// <summary>
        /// Its checked state is copied into each DTO as IsSendMsg.
        /// </summary>
        private readonly CheckBox chkImportMsg = new CheckBox
        {
            ID = "chkImportMsg",
            Visible = false
        };

        /// <summary>
        /// When checked, the Inventory/Partner route calls ImportDataWithOverRecords instead of
        /// ImportData. Page_Load shows it only for Inventory.
        /// </summary>
        private readonly CheckBox checkbox = new CheckBox
        {
            ID = "checkbox",
            TextAlign = TextAlign.Left
        };

        /// <summary>
        /// Its checked state is passed as the last argument to both ImportData and
        /// ImportDataWithOverRecords. Page_Load disables it when the inventory service reports that
        /// free items are not in use.
        /// </summary>
        private readonly CheckBox chkExtractFreeItems = new CheckBox
        {
            ID = "chkExtractFreeItems",
            TextAlign = TextAlign.Left
        };
        

        private readonly Label LabelMessage = new Label
        {
            ID = "LabelMessage"
        };

        /// <summary>
        /// Carries VoucherName to the client; it is filled in Control_LoadComplete.
        /// </summary>
        private readonly HtmlInputHidden voucherName = new HtmlInputHidden
        {
            ID = "voucherName"
        };



        #endregion

        #region 字段

        /// <summary>
        /// The services are resolved once per control instance. The `as` casts give null if the
        /// returned object is not of that interface, while oprtLog uses a direct cast, which throws
        /// instead.
        /// </summary>
        Ufida.T.EAP.Interface.IVoucherService voucherInfoService = ServiceFactory.getService() as Ufida.T.EAP.Interface.IVoucherService;

        /// <summary>
        /// DTS
        /// </summary>
        Ufida.T.EAP.DTS.Interface.IDTS dts = ServiceFactory.getService() as Ufida.T.EAP.DTS.Interface.IDTS;

        /// <summary>
        /// 操作日志
        /// </summary>
        Ufida.T.SM.CommonInterface.IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();

        /// <summary>
        /// Used only in Page_Load, to enable or disable chkExtractFreeItems for Inventory.
        /// </summary>
        Ufida.T.AA.Interface.IInventoryService iInventoryService = ServiceFactory.getService() as Ufida.T.AA.Interface.IInventoryService; 


        /// <summary>
        /// Cache group under which the click handler stores the "OperateLogs" and "FileName"
        /// entries read by the log dialog.
        /// </summary>
        private const string cacheNameKey = "importlogs";

        private const string _cacheDataKey = "importData";

        /// <summary>
        /// strVoucherTitle backs VoucherName, not VoucherTitle. The click handler overwrites it
        /// from vName and then reads it back as voucherTitle.
        /// </summary>
        string strVoucherTitle = string.Empty;
        string _VoucherTitle = string.Empty;
        
        /// <summary>
        /// Default true. It is passed to TransferExcelToDTOS on the DTO route only; the
        /// Inventory/Partner route reads IsClear from the query string instead.
        /// </summary>
        private bool isClear = true;

        /// <summary>
        /// Site-root Templates folder. It is set in both Page_Load and ButtImport_Click, so the
        /// click handler does not rely on Page_Load having run for this instance.
        /// </summary>
        private string path;
        #endregion

#region 重载方法
        /// <summary>
        /// Ascx的Style
        /// </summary>
        public override AscxStyle Style
        {
            get
            {
                // Always Control for this ascx.
                return AscxStyle.Control;
            }
        }


        /// <summary>
        /// Each control gets its text from the "Account" resource table before it is added. The two
        /// import checkboxes get an explicit visible style; Page_Load then decides their Visible
        /// flag.
        /// </summary>
        protected override void Control_PreLoad()
        {
            LabelTitle.Text = GetGlobalResourceObject("Account", "Account1132");
            AddControls(this.LabelTitle);

            LabelContent.Text = GetGlobalResourceObject("Account", "Account1133");
            AddControls(LabelContent);

            base.AddControls(this.FileUpload1);

            ButtImport.Text = GetGlobalResourceObject("Account", "Account1134");
            AddControls(ButtImport);

            lbAutoCode.Text = GetGlobalResourceObject("Account", "VoucherImportAutoCode");
            base.AddControls(lbAutoCode);
            rbtnDataCode.Text = GetGlobalResourceObject("Account", "VoucherImportDataCode");
            base.AddControls(rbtnDataCode);
            rbtnNewCode.Text = GetGlobalResourceObject("Account", "VoucherImportNewCode");
            base.AddControls(rbtnNewCode);
            lbNoArchives.Text = GetGlobalResourceObject("Account", "VoucherNoArchives");
            base.AddControls(lbNoArchives);
            btnVouClear.Text = GetGlobalResourceObject("Account", "VoucherImportClear");
            base.AddControls(btnVouClear);
            btnVouNotImport.Text = GetGlobalResourceObject("Account", "Account1175");
            base.AddControls(btnVouNotImport);
            chkImportMsg.Text = GetGlobalResourceObject("Account", "DataImportMsg");
            base.AddControls(chkImportMsg);
            checkbox.Text = GetGlobalResourceObject("Account", "AccountInventoryImport");
            checkbox.AddStyle("visibility: visible;");
            base.AddControls(checkbox);
            chkExtractFreeItems.Text = GetGlobalResourceObject("Account", "AccountExtractFreeItems");
            chkExtractFreeItems.AddStyle("visibility: visible;");
            base.AddControls(chkExtractFreeItems);

            LabelMessage.Text = GetGlobalResourceObject("Account", "Account1135");
            AddControls(LabelMessage);

            base.AddControls(this.voucherName);
        }

        protected override void Control_LoadComplete(PageLoadContext context)
        {
            // Copies VoucherName into the hidden input before the base LoadComplete runs.
            this.voucherName.Value = VoucherName;
            base.Control_LoadComplete(context);
        }
#endregion


        #region 属性
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string Title
        {
            // Proxies the title label text directly.
            get { return this.LabelTitle.Text; }
            set { this.LabelTitle.Text = value; }
        }

        /// <summary>
        /// 窗口标题(扩张属性，单据名称)
        /// </summary>
        public string VoucherTitle
        {
            get { return _VoucherTitle; }
            set { _VoucherTitle = value; }
        }

        /// <summary>
        /// 后台调用的单据名
        /// </summary>
        public string VoucherName
        {
            get { return strVoucherTitle; }
            set { strVoucherTitle = value; }
        }

        public bool IsClear
        {
            get { return this.isClear; }
            set { this.isClear = value; }
        }
        #endregion

        public string ThemeName
        {
            get
            {
                // Returns the session's "Skin" value when present and falls back to "Ufida" when
                // none is set.
                if (TPContext.Current.Session["Skin"] != null)
                    return TPContext.Current.Session["Skin"].ToString();
                return "Ufida";
            }
        }

        #region 页面加载

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // For a site mapped at D:\site this gives D:\site\Templates, the folder uploads are
            // saved to.
            path = Request.MapPath("~");   //得到当前项目的根目录
            path += "\\Templates";        //目录是在虚拟目录下面

            string title = ResourceHelper.GetResourceValue("Account", "Account1129");
            string strExcDes = ResourceHelper.GetResourceValue("Account", "Account1138");
            // VoucherTitle fills the placeholder in both resource formats. If it is empty, the
            // header title and content label keep their earlier values.
            if (!string.IsNullOrEmpty(VoucherTitle))
            {
                this.Page.Header.Title = string.Format(title, VoucherTitle);
                this.LabelContent.Text = string.Format(strExcDes, VoucherTitle);
            }

            string strAccountPeriodBegin = ResourceHelper.GetResourceValue("Account", "Account2070");
            string strAuxCheckPeriodBegin = ResourceHelper.GetResourceValue("Account", "Account2071");
            string strAuxCheckPeriodBeginDetail = ResourceHelper.GetResourceValue("Account", "Account2072");
            // The three period-begin names override both the title label and the
            // VoucherTitle-based text set above, using their own resource names in the
            // placeholder.
            if (VoucherName == "AccountPeriodBegin")
            {
                LabelTitle.Text = ResourceHelper.GetResourceValue("Account", "Account1141");
                this.Page.Header.Title = string.Format(title, strAccountPeriodBegin);
                this.LabelContent.Text = string.Format(strExcDes, strAccountPeriodBegin);
            }
            else if (VoucherName == "AccountAuxPeriodBegin")
            {
                LabelTitle.Text = ResourceHelper.GetResourceValue("Account", "Account1141");
                this.Page.Header.Title = string.Format(title, strAuxCheckPeriodBegin);
                this.LabelContent.Text = string.Format(strExcDes, strAuxCheckPeriodBegin);
            }
            else if (VoucherName == "AccountAuxPeriodBeginDetail")
            {
                LabelTitle.Text = ResourceHelper.GetResourceValue("Account", "Account1141");
                this.Page.Header.Title = string.Format(title, strAuxCheckPeriodBeginDetail);
                this.LabelContent.Text = string.Format(strExcDes, strAuxCheckPeriodBeginDetail);
            }
            // Only Inventory shows the overwrite and free-item checkboxes; every other name hides
            // them.
            if (!string.IsNullOrEmpty(VoucherName) && VoucherName == "Inventory")
            {
                this.checkbox.Visible = true;
                this.chkExtractFreeItems.Visible = true;
                // The free-item option stays visible but is disabled when free items are not
                // started.
                if(!iInventoryService.IsStartUseFreeItems())
                {
                    this.chkExtractFreeItems.Enabled = false;
                }
                    
            }
            else 
            {
                this.checkbox.Visible = false;
                this.chkExtractFreeItems.Visible = false;
            }

            // These four names are the only ones that show the numbering, clearing and message
            // options. The same list selects the per-DTO flag loop in the click handler.
            if (VoucherName == "PurchaseArrivalPeriodStart" || VoucherName == "OrigSaleDelivery" ||
                VoucherName == "PSPurchaseReceiveVoucher" || VoucherName == "PSSaleDispatchVoucher")
            {
                lbAutoCode.Visible = true;
                rbtnDataCode.Visible = true;
                rbtnNewCode.Visible = true;
                lbNoArchives.Visible = true;
                btnVouClear.Visible = true;
                btnVouNotImport.Visible = true;
                chkImportMsg.Visible = true;
            }
                       
            SetControlsStyle();
        }
        private void SetControlsStyle()
        {
        }
        #endregion
        #region 单据上传页面事件
        [AjaxPro.AjaxMethod]
        public PageEventContext ButtImport_Click()
        {
            // Recomputed here as well, so the save location matches Page_Load's.
            path = Request.MapPath("~");   //得到当前项目的根目录
            path += "\\Templates";        //目录是在虚拟目录下面

            PageEventContext eventContext = new PageEventContext();
            // Result codes: "0" initially, "1" with a client script in Data for every handled
            // outcome (errors and success), and "999" with Message when an exception escapes to
            // the outer catch.
            eventContext.Code = "0";
            try
            {
                #region excel验证
                System.Web.HttpFileCollection files = System.Web.HttpContext.Current.Request.Files;

                // This exception is caught by the outer catch, so the client gets code "999" with
                // this message.
                if (files.Count == 0)
                    throw new Exception("至少上传一个文件！");

                FileUpload1.FileName = files[0].FileName;
                // Only the first posted file is used; any others in the request are ignored.
                FileUpload1.PostedFile = new Lanmeria.EAP.TSystem.Web.HttpPostedFile(files[0].FileName, "multiple/form-data", files[0].InputStream);

                string fileName = FileUpload1.FileName;
                // The check is case-insensitive through ToUpper, so "Data.Xlsx" passes and
                // "data.csv" returns code "1" with an alert script.
                if (!fileName.ToUpper().EndsWith(".XLS") && !fileName.ToUpper().EndsWith(".XLSX"))
                {
                    eventContext.Code = "1";
                    eventContext.Data = "top.window.Talert('请选择excel文件',5);";
                    return eventContext;
                }

                #endregion

                // The kind of record to import comes from the request, not from any value set on
                // the control beforehand; voucherTitle below therefore equals vName.
                VoucherName = Request["vName"];
                string voucherTitle = strVoucherTitle;
                // Path.GetFileName drops any client directory and the tick prefix keeps names
                // apart, so "C:\x\data.xls" is saved as Templates\<ticks>_data.xls.
                string strFilepath = path + "\\" + System.DateTime.Now.Ticks.ToString() + "_" + Path.GetFileName(fileName);//文件名称 

                List<OperateLogs> operateLogs = new List<OperateLogs>();
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);

                if (File.Exists(strFilepath))
                    File.Delete(strFilepath);

                FileUpload1.SaveAs(strFilepath);
                string FilePath = string.Empty; //临时表方式
                OperateLogs operateLog = null;
                try
                {
                    // recordType and metaData are derived once from the voucher name and used by
                    // both routes.
                    ImportExportService importExportService = new ImportExportService();

                    VoucherType recordType = importExportService.GetRecordType(voucherTitle);
                    DTO metaData = importExportService.GetDetaMeta(voucherTitle, recordType);

                    string key1 = "SYS9102";
                    string key2 = null;
                    // Inventory and Partner take the temp-table route; all other kinds take the
                    // DTO route in the else branch.
                    if (voucherTitle == "Inventory" || voucherTitle == "Partner")//新方式
                    {
                        ImportAndExport importAndExport = ImportExportFactory.GetImportExportService(recordType, voucherTitle);
                        bool istrue = true;
                        // A missing or empty IsClear keeps true. "false" gives false, and an
                        // unparsable value also keeps true because the conversion error is
                        // swallowed.
                        if (Request.QueryString["IsClear"] + string.Empty != string.Empty)
                        {
                            try
                            {
                                istrue = Convert.ToBoolean(this.Request.QueryString["IsClear"]);
                            }
                            catch
                            {
                            }
                        }

                        // Concatenating a null string yields key1 alone, so the mutex code is
                        // "SYS9102".
                        string code = key1 + key2;
                        // The mutex is keyed by the page URL and the operation code so two imports
                        // of the same kind cannot run together. It is cancelled at the end of the
                        // happy path and before the early returns when staging or import fails.
                        Ufida.T.UIP.MutextManager.RegisterMutex(Request.RawUrl, code);

                        // The collections start empty so the finally block can test Count even
                        // when table creation never ran.
                        Dictionary<string, Dictionary<string, object>> fileTempTableColumnsAndType = new Dictionary<string, Dictionary<string, object>>();
                        Dictionary<string, Dictionary<string, object>> conTempTableColumnsAndType = new Dictionary<string, Dictionary<string, object>>();
                        Dictionary<string, string> fileTempTableOutNames = new Dictionary<string, string>();
                        Dictionary<string, string> conTempTableOutNames = new Dictionary<string, string>();
                        Dictionary<string, string> fileTempTableNames = new Dictionary<string, string>();
                        Dictionary<string, string> conTempTableNames = new Dictionary<string, string>();
                        Dictionary<string, List<SqlBulkCopyColumnMapping>> listForFileTemp = new Dictionary<string, List<SqlBulkCopyColumnMapping>>();
                        Dictionary<string, List<SqlBulkCopyColumnMapping>> listForCon = new Dictionary<string, List<SqlBulkCopyColumnMapping>>();
                        try
                        {
                            // First layer: temp tables are created from the metadata and file,
                            // then filled from the Excel sheet using the returned column mappings.
                            fileTempTableNames = importAndExport.CreateTempTable(metaData, strFilepath, (int)recordType, out fileTempTableColumnsAndType, out fileTempTableOutNames, out listForFileTemp);

                            importAndExport.ExcelToTempTable(metaData, strFilepath, fileTempTableNames, listForFileTemp);
                        }
                        catch (Exception ex)
                        {
                            Ufida.T.UIP.MutextManager.CancelMutex(Request.RawUrl, code);
                            // A template error is shown with its own message, escaped for a
                            // JavaScript string literal; any other staging failure shows the
                            // generic wrong-type resource text.
                            if (ex.Message.Contains("模板不正确:"))
                            {
                                eventContext.Code = "1";
                                eventContext.Data = "top.window.Talert('" + System.Web.HttpUtility.JavaScriptStringEncode(ex.Message) + "',5);";
                                return eventContext;
                            }

                            eventContext.Code = "1";
                            eventContext.Data = "top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);";
                            return eventContext;

                        }

                        try
                        {
                            BaseIOData baseIOData = new BaseIOData();
                            bool isOverRecords = checkbox.Checked;
                            bool newlyBuild = true;
                            // A log is built from the first-layer tables before the failure count
                            // is checked, so a log exists even when no data is imported.
                            operateLog = baseIOData.GennerateLogsForFirtTableLayer(voucherTitle, fileTempTableNames);
                            // Moves on to the second layer only when the first-layer table for
                            // this voucher has no failed rows. Otherwise nothing is imported and
                            // the failure log is built from the first-layer tables.
                            if ((ServiceFactory.getService() as Ufida.T.BAP.Base.IImportExport).GetImportFailedCount(fileTempTableNames[voucherTitle]) == 0)
                            {
                                // Second layer: typed temp tables are created and filled from the
                                // first layer, then imported into the real records.
                                conTempTableNames = importAndExport.CreateSecondLayerTempTable(metaData, strFilepath, (int)recordType, out conTempTableColumnsAndType, out conTempTableOutNames, out listForCon);
                                importAndExport.TempTableToSecondLayerTempTable(metaData, fileTempTableNames, conTempTableNames, voucherTitle, voucherTitle, listForFileTemp, listForCon);
                                //insert methodology.
                                if (isOverRecords)
                                {
                                    operateLog = baseIOData.ImportDataWithOverRecords(voucherTitle, conTempTableNames, conTempTableColumnsAndType, conTempTableOutNames, istrue, newlyBuild, chkExtractFreeItems.Checked);
                                }
                                else
                                {
                                    operateLog = baseIOData.ImportData(voucherTitle, conTempTableNames, conTempTableColumnsAndType, conTempTableOutNames, istrue, newlyBuild, chkExtractFreeItems.Checked);
                                }

                               
                                // Builds the failure-log file from the second-layer tables and the
                                // import log; its path is cached later as FileName.
                                FilePath = importAndExport.GenerateFailLogNew(conTempTableNames, recordType, metaData, operateLog);

                            }
                            else
                            {
                                FilePath = importAndExport.GenerateFailLogForVarcharTempTable(fileTempTableNames, recordType, metaData, operateLog);
                            }
                        }
                        catch (Exception ex)
                        {
                            Ufida.T.UIP.MutextManager.CancelMutex(Request.RawUrl, code);
                            eventContext.Code = "1";
                            eventContext.Data = "top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);";
                            return eventContext;
                        }
                        finally
                        {
                            // This runs even after the early return in the catch above, so any
                            // temp tables created in either layer are dropped on every exit from
                            // this block.
                            if (fileTempTableNames.Count != 0)
                            {
                                importAndExport.DropTempTable(fileTempTableNames);
                            }

                            if (conTempTableNames.Count != 0)
                            {
                                importAndExport.DropTempTable(conTempTableNames);
                            }
                        }

                        // On this route the uploaded copy is removed only after a successful
                        // import; the early returns leave it on disk.
                        if (File.Exists(strFilepath))
                            File.Delete(strFilepath);
                        if (metaData != null)
                        {
                            // The metadata's Title replaces the log title when present; this is
                            // the title shown in the log dialog.
                            object objTitle = metaData.GetFieldValue("Title");
                            if (objTitle != null)
                            {
                                operateLog.Title = objTitle.ToString();
                            }
                        }
                        // Releases the mutex after a completed import, whether or not rows failed.
                        Ufida.T.UIP.MutextManager.CancelMutex(Request.RawUrl, code);
                    }
                    else
                    {
                        VoucherType newRecordType = importExportService.GetRecordType(voucherTitle);
                        // Unlike the Inventory/Partner route, the service is fetched with an empty
                        // name.
                        ImportAndExport importAndExport = ImportExportFactory.GetImportExportService(newRecordType, "");
                        try
                        {
                            IList dtos = importAndExport.TransferExcelToDTOS(metaData, strFilepath, isClear, newRecordType);
                            if (VoucherName == "PurchaseArrivalPeriodStart" || VoucherName == "OrigSaleDelivery" ||
                                VoucherName == "PSPurchaseReceiveVoucher" || VoucherName == "PSSaleDispatchVoucher")
                            {
                                bool isVouClear = this.btnVouClear.Checked;
                                bool isAutoNewCode = this.rbtnNewCode.Checked;
                                bool isSendMsg = this.chkImportMsg.Checked;
                                // Stops before the last element, because TransferExcelToDTOS
                                // places the OperateLogs at the end of the list, as the cast below
                                // reads it.
                                for (int i = 0; i < dtos.Count - 1; i++)
                                {
                                    (dtos[i] as DTO).SetFieldValue("IsAutoNewCode", isAutoNewCode);
                                    (dtos[i] as DTO).SetFieldValue("IsClear", isVouClear);
                                    (dtos[i] as DTO).SetFieldValue("IsNewInsert", false);
                                    (dtos[i] as DTO).SetFieldValue("IsSendMsg", isSendMsg);
                                }
                            }

                            // The uploaded copy is deleted before insertion, so a later insert
                            // failure does not leave it behind.
                            File.Delete(strFilepath);//删除文件

                            bool impResult = true;
                            OperateLogs logs = (OperateLogs)dtos[dtos.Count - 1];
                            // The insert result replaces operateLog, and its entries decide below
                            // whether a failure-log file is written.
                            operateLog = this.InsertData(metaData, voucherTitle, dtos, impResult);
                        }
                        catch (Exception ex)
                        {
                            eventContext.Code = "1";
                            eventContext.Data = "top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);";
                            return eventContext;
                        }

                        // A failure-log file is made only when the log has entries; otherwise
                        // FilePath stays empty.
                        if (operateLog != null && operateLog.Count > 0)
                        {
                            FilePath = importAndExport.GenerateFailLog(operateLog, recordType, metaData);
                        }
                    }

                    (ServiceFactory.getService() as Ufida.T.AA.Interface.ISyncDataCommonService).SyncDataForImport(voucherTitle);


                    // After either route, data sync runs for the voucher; the log is added only
                    // when non-null, so the cached list can be empty.
                    if (operateLog != null)
                    {
                        operateLogs.Add(operateLog);
                    }
                }
                catch (Exception ex)
                {
                    // Catches failures not handled inside the routes, including metadata lookup
                    // and sync, and reports the generic wrong-type text with code "1".
                    eventContext.Code = "1";
                    eventContext.Data = "top.window.Talert('" + ResourceHelper.GetResourceValue("UA", "ClientTip_Common_WrongType") + "',5);";
                    return eventContext;
                }

                //Cache缓存操作
                Ufida.T.EAP.UIP.Base.BasePage _basePage = new Ufida.T.EAP.UIP.Base.BasePage();

                _basePage.SetCache(cacheNameKey, "OperateLogs", operateLogs, false);
                // With FilePath "D:\logs\f.xls" the cached name is "\f.xls", keeping the
                // backslash. An empty FilePath gives -1, so no FileName entry is written.
                if (FilePath.LastIndexOf("\\") > 0)
                {
                    _basePage.SetCache(cacheNameKey, "FileName", FilePath.Substring(FilePath.LastIndexOf("\\")), false);
                }

                // Opens the import-log dialog page, which reads the cached entries. If the browser
                // call throws, the script falls back to an information MessageBox.
                string strJS = "try{window.showModalDialog('SM/DTS/ImportOperateLog.aspx',self,'dialogWidth:540px; dialogHeight:410px;status:no;help:no;center:yes '," +
                          "function (val) { if (val) { }});}catch(e){MessageBox.Alert('" + this.GetGlobalResourceObject("UA", "ClientTip_Common_Information") +
                          "','" + ResourceHelper.GetResourceValue("Account", "Account1453") + "',null);}";

                // A success entry is written for every import that reaches this point, even when
                // some rows failed and a failure log exists.
                oprtLog.AddLog(BringType.Import, "SYS", "SYS9102", ResourceHelper.GetResourceValue("Account", "Account1139")
                                   , Status.Succeed, "", "");
                // Code "1" here tells the client to run Data as script, the same as the
                // handled-error paths.
                eventContext.Code = "1";
                eventContext.Data = strJS;
            }
            catch (Exception ex)
            {
                // Reached for the no-file exception and anything thrown before the inner try, such
                // as saving the file.
                eventContext.Code = "999";
                eventContext.Message = ex.Message;
            }
            return eventContext;
        }

        /// <summary>
        /// 获取单据定义信息
        /// </summary>
        /// <param name="voucherName"></param>
        /// <returns></returns>
        VoucherInfo GetVoucherInfo(string voucherName)
        {
            // Uses the altered voucher definition only when TemplateIsDiffrentFromBrowser is true;
            // false or null both fall back to the voucher service.
            ImportExportConfigInfo configInfo = new BaseIOData().GetConfigInfo(voucherName);
            bool isAlterTemplateStructure = false;
            if (configInfo.TemplateIsDiffrentFromBrowser.HasValue)
            {
                isAlterTemplateStructure = configInfo.TemplateIsDiffrentFromBrowser.Value;
            }
            else
            {
                isAlterTemplateStructure = false;
            }
            if (!isAlterTemplateStructure)
            {
                return voucherInfoService.getVoucherInfo(voucherName);
            }

            return new ImportExportService().GetVoucherInfoAltered(voucherName);
        }

        /// <summary>
        /// 进行导入数据处理
        /// </summary>
        /// <param name="metaData">需要导入的单据模式</param>
        /// <param name="voucherName">需要导入的单据名称</param>
        /// <param name="dtos">需要导入的数据</param>
        /// <param name="isImportStopped">是否启用</param>
        /// <returns></returns>
        OperateLogs InsertData(DTO metaData, string voucherName, IList dtos, bool isImportStopped)
        {
            // The result is whatever IDataTransfer.ImportData returns. isImportStopped is
            // forwarded unchanged, and the click handler always passes true.
            IDataTransfer dtransfer = ImportExportFactory.GetImportExportService();
            OperateLogs log = new OperateLogs();
            log.VoucherName = voucherName;
            return dtransfer.ImportData(metaData, voucherName, dtos, isImportStopped);
        }
        #endregion
    }
}
