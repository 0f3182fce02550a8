/*
 * Serves AjaxPro calls from the print design and printing pages. Many methods resolve an
 * IPrintService through ServiceFactory on each call and pass their arguments on to it, while
 * others read or write per-user session entries for template info, template XML and a new template
 * id. Two services are held in static fields and shared by all requests; GetDefFontNameSize uses
 * both to resolve default fonts. GetVoucherTableColumns and DelPrintTemplateBefore fire
 * AppManager.Web events keyed by an event name plus the voucher name, so handlers for one voucher
 * can change column visibility or refuse a template deletion.
 */
namespace Lanmeria.EAP.RWS.UIP.CommonPage.LocalPrintservices.BillOnePrint {
    using AjaxPro;
    using Lanmeria.EAP.RWS.Base.Abstractions;
    using Lanmeria.EAP.TSystem.Web;
    using Lanmeria.EAP.TSystem.Web.UI;
    using Lanmeria.EAP.TSystem.Web.UI.HtmlControls;
    using Smart.Web.UI.WebControls.SmartGrid;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Xml.XPath;
    using Ufida.T.DB;
    using Ufida.T.EAP.UIP;
    using Ufida.T.EAP.Aop;
    using Ufida.T.EAP.Interface;
    using Ufida.T.Common;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.DataStruct.Web.Meta.Page;
    using Ufida.T.EAP.SystemObject;
    using Ufida.T.EAP.Voucher;
    using Ufida.T.EAP.Voucher.WebControls;
    using Ufida.T.EAP.Voucher.Xml;
    using Ufida.T.EAP.DataStruct.Context;
    using Ufida.T.EAP.Logging;
    using Ufida.T.Login.Manager;
    using Ufida.T.SM.DataAccess;
    using Ufida.T.UIP.WebComponent;
    using Ufida.T.UIP;
    using Ufida.T.EAP.DataStruct;
    using Ufida.T.SM.CommonInterface;
    using Ufida.T.UIP.VoucherPrint;
    using Ufida.T.Print;
    using Ufida.T.EAP.UIP.Base;
    using Ufida.T.DistributedCache.CacheAdapter;
    using Ufida.T.EAP.Cache.Interface;
    using Ufida.T.EAP.Cache.Base.Impl;
    using Ufida.T.EAP.RedisManager;
    using Ufida.T.UIP.Print.Controller.Core;
    using Ufida.T.EAP.Print.Controller;
    using Ufida.T.Print.WebControl;
    using Ufida.T.EAP.Print.Interface;
    using Ufida.T.EAP.Print.DTO;
    using Ufida.T.EAP.Print.DTO.DataSource;
    
    
    [AjaxPro.AjaxNamespaceAttribute("AjaxPrintHelp")]
    public class AjaxPrintHelp: PageAspx {
        
        /// <summary>
        /// Resolved once when the type is first used and shared by every request;
        /// GetDefFontNameSize reads the account-level font option through it.
        /// </summary>
        public static Ufida.T.SM.AccountOption.Interface.IAccountOptionService aoService = ((Ufida.T.SM.AccountOption.Interface.IAccountOptionService)(Ufida.T.EAP.Aop.ServiceFactory.getService()));
        
        /// <summary>
        /// Also static and shared; supplies the enum items that turn stored font and size ids into
        /// display names.
        /// </summary>
        public static IEnumService myEnumService = ((IEnumService)(Ufida.T.EAP.Aop.ServiceFactory.getService()));
        
        /// <summary>
        /// Logs an operation against the module that owns a voucher or report. Nothing is logged,
        /// and no error is raised, when neither lookup finds a module. The only AddLog call records
        /// status Success.
        /// </summary>
        [AjaxPro.AjaxMethodAttribute]
        public void writeOptLog(string optName, string Description, string vouchername) {
            IOperationLogService opsService = ((IOperationLogService)(Ufida.T.EAP.Aop.ServiceFactory.getService()));
            IPrintService service = ServiceFactory.getService() as IPrintService;
            string menuCode = string.Empty;
            string moduleName = string.Empty;
            menuCode = service.GetMenuCodeByVoucherName(vouchername);
            moduleName = service.GetModuleNameByVoucherName(vouchername);
            // Report fallback: the report's module name also replaces the menu code, discarding
            // the voucher menu code lookup.
            if (string.IsNullOrEmpty(moduleName)) {
                moduleName = service.GetModuleNameByReportName(vouchername);
                menuCode = moduleName;
            }
            if (!string.IsNullOrEmpty(moduleName)) {
                opsService.AddLog(Ufida.T.EAP.CommonDTO.BringType.Other, moduleName, menuCode, optName, Ufida.T.EAP.CommonDTO.Status.Success, string.Empty, Description);
            }
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string getNewTemplateId() {
            // An empty string is returned when the session holds no "newTemplateid" entry.
            string templateId = string.Empty;
            if ((TPContext.Current.Session["newTemplateid"] != null)) {
                templateId = TPContext.Current.Session["newTemplateid"].ToString();
            }
            return templateId;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetTemplateTitleByID(string templateid) {
            return ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService())).GetTemplateTitleByID(templateid);
        }
        
        /// <summary>
        /// Returns (Title, Name) pairs for the columns of one detail table that are visible after
        /// this voucher's print event has run. Any empty argument gives an empty list without
        /// calling the voucher service.
        /// </summary>
        [AjaxPro.AjaxMethodAttribute]
        public List<object> GetVoucherTableColumns(string voucherName, string detailName, string detailPartName) {
            List<object> list = new List<object>();
            if ((string.IsNullOrEmpty(voucherName) || (string.IsNullOrEmpty(detailName) || string.IsNullOrEmpty(detailPartName)))) {
                return list;
            }
            IVoucherService vouService = ServiceFactory.getService() as IVoucherService;
            string[] split = detailName.Split(',');
            int index = -1;
            string detailSingle = string.Empty;
            string tableName = string.Empty;
            // detailName may hold several entries separated by commas; a single entry is used as
            // is, otherwise the last character of detailPartName picks the entry.
            if ((split.Length == 1)) {
                detailSingle = detailName;
            }
            else {
                // Only the final character is read as the index, e.g. detailName "a.Main,a.Detail"
                // with detailPartName "part1" gives index 1 and entry "a.Detail". A non-digit
                // final character makes int.Parse throw, and an index past the list throws
                // IndexOutOfRangeException.
                index = int.Parse(detailPartName.Substring((detailPartName.Length - 1)));
                detailSingle = split[index];
            }
            // The table name is the text after the first dot when there is one, so "a.Detail"
            // gives "Detail" and a plain "Detail" stays as it is.
            string[] tabname = detailSingle.Split('.');
            if ((tabname.Length > 1)) {
                tableName = tabname[1];
            }
            else {
                tableName = tabname[0];
            }
            VoucherInfo vInfo = vouService.getVoucherInfo(voucherName);
            if (((vInfo != null) 
                        && ((vInfo.Tables != null) 
                        && (vInfo.Tables.Count >= 0)))) {
                // Every column starts hidden, so any column still marked ShowSysField below was
                // set by a handler of the event fired next.
                for (int i = 0; (i < vInfo.Tables.Count); i++) {
                    for (int j = 0; (j < vInfo.Tables[i].Columns.Count); j++) {
                        ((TableColumnInfo)(vInfo.Tables[i].Columns[j])).ShowSysField = false;
                    }
                }
            }
            Ufida.T.EAP.AppBase.AppEventArgs vinfoArgs = new Ufida.T.EAP.AppBase.AppEventArgs(vInfo);
            // Fires the LoadRowToColumnVoucherInfo event registered for this voucher name with a
            // null sender and vInfo in the event args, even when vInfo is null.
            Ufida.T.EAP.AppBase.AppManager.Web[("Ufida.T.EAP.Print.LoadRowToColumnVoucherInfo/" + voucherName)](null, vinfoArgs);
            if (((vInfo != null) 
                        && ((vInfo.Tables != null) 
                        && (vInfo.Tables.Count > 0)))) {
                for (int i = 0; (i < vInfo.Tables.Count); i++) {
                    // Table names match ignoring case; if several tables share the name, the
                    // columns of each are appended in table order.
                    if (string.Equals(vInfo.Tables[i].Name, tableName, StringComparison.OrdinalIgnoreCase)) {
                        foreach (TableColumnInfo field in vInfo.Tables[i].Columns) {
                            if (field.ShowSysField) {
                                list.Add(new p<string, string>(field.Title, field.Name));
                            }
                        }
                    }
                }
            }
            return list;
        }
        
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void setTemplateFieldInfo(PrintTemplateDTO templateDto) {
            // Kept in session for later requests of the same user; the read-write session
            // requirement on the attribute is what lets this AjaxPro call store into session.
            TPContext.Current.Session["PrintDesign_TempateInfo"] = templateDto;
        }
        
        [AjaxPro.AjaxMethodAttribute(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void setPrintTemplateXml(string printTemplateInfo) {
            // Stores the raw template string for this user, replacing any earlier value.
            TPContext.Current.Session["PrintTemplateXml"] = printTemplateInfo;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetTemplateTs(string templateid) {
            return ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService())).GetTemplateTs(templateid);
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public bool notExistTemplateTitle(string voucherName, string title, bool isNewPrint = false) {
            IPrintService _srv = ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService()));
            bool titleExists;
            // The service's existence check is returned unchanged, so true means a template with
            // this title already exists for the voucher. With isNewPrint the service gets an extra
            // isnewprint=1 condition, so only new-print templates are compared.
            if ((isNewPrint == false)) {
                titleExists = _srv.HasTheTemplateByTitle(voucherName, title);
            }
            else {
                titleExists = _srv.HasTheTemplateByTitle(voucherName, title, " and isnewprint=1 ");
            }
            return titleExists;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public bool renameNodeTemplateTitle(string nodeId, string newText) {
            IPrintService _srv = ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService()));
            bool result = true;
            try {
                // Single quotes are doubled before the title reaches the service, e.g. Sales 'A'
                // becomes Sales ''A''.
                _srv.UpdateTemplateTitle(nodeId, newText.Replace("\'", "\'\'"));
            }
            catch (Exception ex) {
                // A failure is written to the trace output and reported to the caller as false
                // instead of an exception.
                System.Diagnostics.Trace.WriteLine((ex.Message + ("\r\n" + ex.StackTrace)));
                result = false;
            }
            return result;
        }
        
        /// <summary>
        /// Asks handlers of the DelPeintTemplateBefore event for this voucher whether a template
        /// deletion must be refused. The dictionary travels in the event args; handlers answer by
        /// replacing its "isDel" and "reasonstr" entries, and a value of the wrong type is ignored
        /// so the default stays.
        /// </summary>
        [AjaxPro.AjaxMethodAttribute]
        public string DelPrintTemplateBefore(string templateid, string templatename, string vouchername) {
            try {
                bool isDel = false;
                string reasonstr = string.Empty;
                Dictionary<string, object> delArgs = new Dictionary<string, object> {
                            {"PrintTemplateID", templateid},
                            {"printoption", templatename},
                            {"isDel", isDel},
                            {"reasonstr", reasonstr}};
                Ufida.T.EAP.AppBase.AppEventArgs applyMergeArgs = new Ufida.T.EAP.AppBase.AppEventArgs(delArgs);
                Ufida.T.EAP.AppBase.AppManager.Web[("Ufida.T.EAP.Print.DelPeintTemplateBefore/" + vouchername)](this, applyMergeArgs);
                object argValue;
                if (delArgs.TryGetValue("isDel", out argValue) && (argValue is bool)) {
                    isDel = (bool)argValue;
                }
                if (delArgs.TryGetValue("reasonstr", out argValue) && (argValue is string)) {
                    reasonstr = (string)argValue;
                }
                // A true isDel blocks deletion and returns the handler's reason, or a fixed
                // message saying business documents may not be deleted when no reason was given.
                // An empty return tells the caller deletion may go ahead.
                if (isDel) {
                    if (string.IsNullOrEmpty(reasonstr)) {
                        reasonstr = "业务单据不允许删除！";
                    }
                    return reasonstr;
                }
                else {
                    return string.Empty;
                }
            }
            catch (Exception ex) {
                throw ex;
            }
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetDsName() {
            return ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService())).GetDsName();
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public DataTable GetPrintCfgListByTemplateId(string templateId, string printClass) {
            return ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService())).GetPrintCfgListByTemplateId(templateId, printClass);
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public void DeletePrintCfgGlobal(string printerName, string templateId, string printClass) {
            ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService())).DeletePrintCfgGlobal(printerName, templateId, printClass);
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public void UpdatePrintCfgGlobal(string templateId, string printerName, string printCfgJson, bool bForAll) {
            ((IPrintService)(Ufida.T.EAP.Aop.ServiceFactory.getService())).UpdatePrintCfgGlobal(templateId, printerName, printCfgJson, bForAll);
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public bool IsPluginEnable(string pluginid, string voucherid) {
            // True only when the plugin's "enable" attribute is exactly "1" and its "voucher"
            // attribute equals voucherid ignoring case.
            string strenable = Ufida.T.EAP.Print.Controller.Core.PluginConfig.GetAttribute(pluginid, "enable");
            string strvoucher = Ufida.T.EAP.Print.Controller.Core.PluginConfig.GetAttribute(pluginid, "voucher");
            if ((strenable == "1") && voucherid.ToLower() == strvoucher.ToLower()) {
                return true;
            }
            return false;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string GetSessionID() {
            return TPContext.Current.User.SessionID;
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public string[] GetDefFontNameSize(bool isVoucher) {
            string userArguName = "VoucherPrintFactoryValue";
            //字体默认是宋体
            string fontName = "宋体";
            //字号默认是9-五号
            string fontSize = "9";
            // Reports read a separate account option and default to a different font at size 10.
            if (!isVoucher) {
                userArguName = "ReportPrintFactoryValue";
                fontName = "微软雅黑";
                fontSize = "10";
            }
            // The option name is also the name of the enum whose items map a stored font id to a
            // font name; the FontSize enum does the same for sizes.
            Ufida.T.EAP.Domains.EnumObj enumObj = myEnumService.getEnumByName(userArguName);
            Ufida.T.EAP.Domains.EnumItem[] enumObjItems = myEnumService.getEnumValues(enumObj.Id);
            Ufida.T.EAP.Domains.EnumObj fontSizeEnumObj = myEnumService.getEnumByName("FontSize");
            Ufida.T.EAP.Domains.EnumItem[] fontSizeEnumObjItems = myEnumService.getEnumValues(fontSizeEnumObj.Id);
            Ufida.T.SM.AccountInfo.DTO.AccInformationDTO dto = aoService.GetAccountInfo("UA", userArguName);
            // The stored value holds a font id and a size id separated by a semicolon, and each is
            // swapped for the name of the enum item with that id. An id with no matching item
            // keeps its default, and a blank value keeps both defaults.
            if (!string.IsNullOrWhiteSpace(dto.Value)) {
                string[] fontValues = dto.Value.Split(';');
                foreach (Ufida.T.EAP.Domains.EnumItem item in enumObjItems) {
                    if (item.Id == fontValues[0]) {
                        fontName = item.Name;
                        break;
                    }
                }
                foreach (Ufida.T.EAP.Domains.EnumItem item in fontSizeEnumObjItems) {
                    if (item.Id == fontValues[1]) {
                        fontSize = item.Name;
                        break;
                    }
                }
            }
            // The result always has two entries: font name first, then size.
            return new string[] {
                    fontName,
                    fontSize};
        }
        
        [AjaxPro.AjaxMethodAttribute]
        public bool IsLocalPrint() {
            // Uses the generic lookup for the same print service; the check itself runs in the
            // service.
            return ServiceFactory.getService<IPrintService>().CheckLocalPrint();
        }
    }
}
