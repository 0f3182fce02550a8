/*
 * Serves script calls from the print designer that log print-setting operations, read and write
 * session values shared with other print pages, look up template and printer data, and resolve
 * default fonts. Most methods fetch a service from ServiceFactory on each call and pass their
 * arguments straight through. Session keys link these calls to other pages: newTemplateid is only
 * read here, while PrintDesign_TempateInfo and PrintTemplateXml are only written.
 * GetVoucherTableColumns and DelPrintTemplateBefore raise AppManager.Web events keyed by voucher
 * name, so per-voucher handlers can change column visibility or block a delete. The two static
 * services are shared by every request.
 */
using Lanmeria.EAP.TSystem.Web.UI;
using Lanmeria.EAP.TSystem.Web.UI.WebControls;
using System;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct.Context;
using Newtonsoft.Json;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.Print.Interface;
using System.Data;
using Ufida.T.EAP.Print.DTO;
using Ufida.T.EAP.Print.Controller.Core;
using Gma.QrCodeNet.Encoding;
using System.Security.Cryptography;
using Ufida.T.EAP.Aop;
using System.ComponentModel;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.Domains;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
namespace Lanmeria.EAP.RWS.UIP.CommonPage.printservices.BillOnePrint
{
    /// <summary>
    /// Methods marked AjaxMethod are exposed to script under the AjaxPrintHelp namespace;
    /// CenterDesign registers this type on load, so its pages can call them.
    /// </summary>
    [AjaxPro.AjaxNamespace("AjaxPrintHelp")]
    public class AjaxPrintHelp : Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>
        /// 写操作日志
        /// </summary>
        /// <param name="optName"></param>
        /// <param name="Description"></param>
        /// <param name="vouchername"></param>
        [AjaxPro.AjaxMethod]
        public void writeOptLog(string optName, string Description, string vouchername)
        {
            string optProject;
            string functionCode;

            IOperationLogService optService = (IOperationLogService)ServiceFactory.getService();
            IPrintService printService = (IPrintService)ServiceFactory.getService();
            // The menu code and module name are first looked up as a voucher; if no module is
            // found, the name is retried as a report.
            functionCode = printService.GetMenuCodeByVoucherName(vouchername);
            optProject = printService.GetModuleNameByVoucherName(vouchername);//获得模块名称
            if (string.IsNullOrEmpty(optProject))
            {
                // For a report, the module name stands in for the function code as well.
                optProject = printService.GetModuleNameByReportName(vouchername);
                functionCode = optProject;
            }
            // When neither lookup gives a module name, nothing is logged and no error is raised.
            if (!string.IsNullOrEmpty(optProject))
            {
                optService.AddLog(Ufida.T.EAP.CommonDTO.BringType.PrintSetting, optProject, functionCode, optName, Ufida.T.EAP.CommonDTO.Status.Success, string.Empty, Description);
            }

        }
        /// <summary>
        /// 获取模板ID
        /// </summary>
        [AjaxPro.AjaxMethod]
        public string getNewTemplateId()
        {
            string templateid = string.Empty;
            // Returns an empty string when the session has no newTemplateid entry.
            if (TPContext.Current.Session["newTemplateid"] != null)
            {
                templateid = TPContext.Current.Session["newTemplateid"].ToString();
            }

            return templateid;
        }

        [AjaxPro.AjaxMethod]
        public string GetTemplateTitleByID(string templateid)
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            return printService.GetTemplateTitleByID(templateid);
        }

        /// <summary>
        /// 在获取列头自由项的时候，同时按扩展过滤列
        /// </summary>
        /// <param name="voucherName">模板名称</param>
        /// <param name="detailName">明细表名称</param>
        /// <param name="detailPartName">明细表分组</param>
        /// <returns>后台的数据源</returns>
        [AjaxPro.AjaxMethod]
        public List<object> GetVoucherTableColumns(string voucherName, string detailName, string detailPartName)
        {
            List<object> listObj = new List<object>();
            // If any of the three names is null or empty, an empty list is returned without
            // touching the voucher service.
            if (string.IsNullOrEmpty(voucherName) || string.IsNullOrEmpty(detailName) || string.IsNullOrEmpty(detailPartName))
            {
                return listObj;
            }

            Ufida.T.EAP.Interface.IVoucherService voucherService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Interface.IVoucherService;
            var detailNameArr = detailName.Split(',');
            int index = -1;
            string name = string.Empty;
            string vtName = string.Empty;

            // A comma-free detailName is used whole; otherwise the last character of
            // detailPartName is parsed as the index. For example, detailName "v.Main,v.Sub" with
            // detailPartName ending in "1" selects "v.Sub". Only a single digit is read, and a
            // non-digit last character makes int.Parse throw.
            if (detailNameArr.Length == 1)
            {
                name = detailName;
            }
            else
            {
                index = int.Parse(detailPartName.Substring(detailPartName.Length - 1)); //明细表分组 如tableDetailChart5[0],tableDetailChart5[1]
                name = detailNameArr[index];
            }
            // The table name is the second dot segment when one exists, so "v.Sub" gives "Sub"; a
            // name without a dot is used as is.
            string[] arr1 = name.Split('.');

            if (arr1.Length > 1)
            {
                vtName = arr1[1];
            }
            else
            {
                vtName = arr1[0];
            }

            var voucherInfo = voucherService.getVoucherInfo(voucherName); //得到单据信息  使用GetForForm 内存中获取
            //按照扩展的顺时针过滤
            if (voucherInfo != null && voucherInfo.Tables != null && voucherInfo.Tables.Count >= 0)
            {
                // Every column starts hidden, so only columns the event handlers switch back on
                // are returned.
                for (int i = 0; i < voucherInfo.Tables.Count; i++)
                {
                    for (int j = 0; j < voucherInfo.Tables[i].Columns.Count; j++)
                    {
                        voucherInfo.Tables[i].Columns[j].ShowSysField = false;
                    }
                }
            }
            var voucherinfoevent = new Ufida.T.EAP.AppBase.AppEventArgs(voucherInfo);
            // Handlers registered under LoadRowToColumnVoucherInfo plus the voucher name receive
            // the same voucherInfo object; the ShowSysField values they leave behind decide which
            // columns are returned.
            Ufida.T.EAP.AppBase.AppManager.Web["Ufida.T.EAP.Print.LoadRowToColumnVoucherInfo/" + voucherName].Invoke(null, voucherinfoevent);


            if (voucherInfo != null && voucherInfo.Tables != null && voucherInfo.Tables.Count > 0)
            {
                for (int i = 0; i < voucherInfo.Tables.Count; i++)
                {
                    // Table names are matched case-insensitively. Each matching table adds its
                    // visible columns as { text = Title, value = Name }.
                    if (string.Equals(voucherInfo.Tables[i].Name, vtName, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (TableColumnInfo ti in voucherInfo.Tables[i].Columns)//统一去掉系统字段
                        {
                            if (ti.ShowSysField)
                            {
                                listObj.Add(new { text = ti.Title, value = ti.Name });
                            }
                        }
                    }
                }
            }
            return listObj;
        }
        /// <summary>
        /// 在连接打印的时候  把模版实体存入session
        /// </summary>
        /// <param name="templateDto">模版实体</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void setTemplateFieldInfo(PrintTemplateDTO templateDto)
        {
            // ReadWrite session access is required so this write is kept; each call replaces the
            // previous template object.
            TPContext.Current.Session["PrintDesign_TempateInfo"] = templateDto;
        }

        /// <summary>
        /// 在连接打印的时候  把模版xml存入session
        /// </summary>
        /// <param name="printTemplateInfo">模版xml</param>
        [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
        public void setPrintTemplateXml(string printTemplateInfo)
        {
            // Like the template object above, the XML string overwrites any earlier value under
            // its key.
            TPContext.Current.Session["PrintTemplateXml"] = printTemplateInfo;
        }

        #region 模板管理--增删改查
        // 获取打印模板的时间戳
        [AjaxPro.AjaxMethod]
        public string GetTemplateTs(string templateid)
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            return printService.GetTemplateTs(templateid);
        }
        //模板重名检查
        [AjaxPro.AjaxMethod]
        public bool notExistTemplateTitle(string voucherName, string title, string wherestr)
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            bool bl;
            // Only an exactly empty wherestr uses the two-argument overload; null goes to the
            // overload that takes a filter. The result is whatever HasTheTemplateByTitle reports,
            // with no negation.
            if (wherestr == string.Empty)
                bl = printService.HasTheTemplateByTitle(voucherName, title);
            else
                bl = printService.HasTheTemplateByTitle(voucherName, title, wherestr);
            return bl;

        }
        //重命名模板名  修改TreeNodeValue的模板名称部分
        [AjaxPro.AjaxMethod]
        public bool renameNodeTemplateTitle(string nodeId, string newText)
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            bool ret = true;
            try
            {
                // Single quotes are doubled before the title is passed on. A null newText throws
                // inside the try and ends as false.
                printService.UpdateTemplateTitle(nodeId, newText.Replace("'", "''"));
            }
            catch (Exception ex)
            {
                // Failures are written to the trace and reported as false rather than thrown to
                // the script caller.
                System.Diagnostics.Trace.WriteLine(ex.Message + "\r\n" + ex.StackTrace);
                ret = false;
            }

            return ret;
        }

        //删除模板前检验  方便业务在这里调用自己单据自己的删除检验  加入字符串打印模板需要限制，不能删除
        [AjaxPro.AjaxMethod]
        public string DelPrintTemplateBefore(string templateid, string templatename, string vouchername)
        {
            try
            {
                bool isDel = false;
                //三期新增业务检验删除不允许提示的方式区别异常不限制 返回空字符串，解决原来通过抛出异常的方式区别
                string reasonstr = string.Empty;
                //单据事件的注册格式 Ufida.T.EAP.Print.DelPeintTemplateBefore/+单据名称 
                Dictionary<string, object> parm = new Dictionary<string, object> { { "PrintTemplateID", templateid }, { "printoption", templatename }, { "isDel", isDel }, { "reasonstr", reasonstr } };
                Ufida.T.EAP.AppBase.AppEventArgs arg = new Ufida.T.EAP.AppBase.AppEventArgs(parm);
                Ufida.T.EAP.AppBase.AppManager.Web["Ufida.T.EAP.Print.DelPeintTemplateBefore/" + vouchername].Invoke(this, arg);
                // The results are read back from the dictionary because handlers can change only
                // its entries, not these locals.
                isDel = Convert.ToBoolean(parm["isDel"]);
                reasonstr = Convert.ToString(parm["reasonstr"]);
                if (isDel)
                {
                    // A blocked delete with no message gets the default text, so a non-empty
                    // return always means refusal.
                    if (string.IsNullOrEmpty(reasonstr))//没有提示就用默认的提示
                        reasonstr = "业务单据不允许删除！";
                    return reasonstr;
                }
                // An empty string tells the caller the delete may go ahead.
                return string.Empty;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion 模板管理--增删改查

        #region 数据源--打印机配置
        [AjaxPro.AjaxMethod]
        public string GetDsName()
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            return printService.GetDsName();
        }

        [AjaxPro.AjaxMethod]
        public DataTable GetPrintCfgListByTemplateId(string templateId, string printClass)
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            return printService.GetPrintCfgListByTemplateId(templateId, printClass);
        }

        [AjaxPro.AjaxMethod]
        public void DeletePrintCfgGlobal(string printerName, string templateId, string printClass)
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            printService.DeletePrintCfgGlobal(printerName, templateId, printClass);
        }

        /// <summary>
        /// bForAll is forwarded unchanged; the service decides what it covers.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public void UpdatePrintCfgGlobal(string templateId, string printerName, string printCfgJson, bool bForAll)
        {
            IPrintService printService = ServiceFactory.getService() as IPrintService;
            printService.UpdatePrintCfgGlobal(templateId, printerName,printCfgJson, bForAll);
        }
        #endregion 数据源--打印机配置

        #region 查询外挂、骚云云打印设置

        [AjaxPro.AjaxMethod]
        public bool IsPluginEnable(string pluginid, string voucherid)
        {
            // Both conditions must hold: the enable attribute must equal exactly "1", and the
            // voucher attribute must equal voucherid ignoring case.
            if (PluginConfig.GetAttribute(pluginid, "enable") == "1" && PluginConfig.GetAttribute(pluginid, "voucher").ToLower() == voucherid.ToLower())
            {
                return true;
            }
            return false;
        }
        #endregion


        #region
        /// <summary>
        /// 获取当前用户的SessionID
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string GetSessionID()
        {
            return TPContext.Current.User.SessionID;
        }
        #endregion

        #region

        /// <summary>
        /// 获取枚举值
        /// </summary>
        public static IEnumService myEnumService = (IEnumService)ServiceFactory.getService();
        /// <summary>
        /// Static fields are created once when the type is first used and are then shared by all
        /// requests.
        /// </summary>
        public static IAccountOptionService aoService = (IAccountOptionService)Ufida.T.EAP.Aop.ServiceFactory.getService();
        /// <summary>
        /// 根据单据与 报表  获取AccInformationDTO中打印设置中客户端选项默认的字体和字体大小
        /// </summary>
        /// <param name="isVoucher">单据或报表</param>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public string[] GetDefFontNameSize(bool isVoucher)
        {
            // Vouchers default to a fixed font at size 9; reports use a different key, a different
            // font and size 10.
            var name = "VoucherPrintFactoryValue";
            var fontName = "宋体";
            var fontSize = "9";
            if (isVoucher == false)
            {
                name = "ReportPrintFactoryValue";
                fontName = "微软雅黑";
                fontSize = "10";
            }
            // The font and size enums map the stored item Ids back to display names.
            var enumObjFont = myEnumService.getEnumByName(name);
            var enumItemsFont = myEnumService.getEnumValues(enumObjFont.Id);//获得枚举项 
            var enumObj = myEnumService.getEnumByName("FontSize");
            var enumItems = myEnumService.getEnumValues(enumObj.Id);//获得默认字体大小枚举项 
            // The account option is read as "fontId;sizeId". For a value "F1;S2", the font enum
            // item with Id "F1" and the FontSize item with Id "S2" supply the names. An Id that
            // matches no item keeps its default, and a value with no ';' makes confArr[1] out of
            // range.
            AccInformationDTO accInfDtoFontSize = aoService.GetAccountInfo("UA", name);
            if (!string.IsNullOrWhiteSpace(accInfDtoFontSize.Value))
            {
                var confArr = accInfDtoFontSize.Value.Split(';');

                foreach (EnumItem item in enumItemsFont)
                {
                    if (item.Id == confArr[0])
                    {
                        fontName = item.Name;
                        break;
                    }
                }
                foreach (EnumItem item in enumItems)
                {
                    if (item.Id == confArr[1])
                    {
                        fontSize = item.Name;
                        break;
                    }
                }
            }
            // The result always has two entries: the font name first, then the size.
            return new[] { fontName, fontSize };
        }
        #endregion
        [AjaxPro.AjaxMethod]
        public bool IsLocalPrint()
        {
            var printService = ServiceFactory.getService<IPrintService>();
            return printService.CheckLocalPrint();
        }
    }
}
