// Stand-in for Ufida.T.EAP.Aop.PrintCoreApi, the print engine's API behind the print page: each user's print settings,
// printers, offsets, print options and directory properties, and each voucher's print counts, kept in memory (each
// page makes its own PrintCoreApi, so the stores are shared); templates through the print service. The print engine
// itself (its print tasks, the reports' print data and scripts) isn't rebuilt: those members still throw.
using System;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Print.Interface;

namespace Ufida.T.EAP.Aop
{
    public class PrintCoreApi
    {
        /// <summary>Kept values, by kind, user and what they are for.</summary>
        private static readonly Dictionary<string, string> store = new Dictionary<string, string>();

        /// <summary>How often each voucher was printed, by voucher name and voucher id.</summary>
        private static readonly Dictionary<string, int> printCounts = new Dictionary<string, int>();

        private static IPrintService PrintService
        {
            get { return ServiceFactory.getService<IPrintService>(); }
        }

        private static string UserId
        {
            get { return (string)Ufida.T.EAP.DataStruct.LoginInfoHelper.GetUserID() ?? string.Empty; }
        }

        private static string Key(string kind, params string[] parts)
        {
            return kind + "\n" + UserId + "\n" + string.Join("\n", parts);
        }

        private static string Read(string key)
        {
            lock (store)
            {
                string value;
                return store.TryGetValue(key, out value) ? value : string.Empty;
            }
        }

        private static void Write(string key, string value)
        {
            lock (store)
            {
                store[key] = value ?? string.Empty;
            }
        }

        /// <summary>Logs a print operation on a voucher in the operation log, under the voucher's module (none where the voucher has no
        /// print directory).</summary>
        public void WriteOptLog(string p0, string vouchername)
        {
            string module = PrintService.GetModuleNameByVoucherName(vouchername);
            if (!string.IsNullOrEmpty(module))
            {
                var log = ServiceFactory.getService() as Ufida.T.SM.CommonInterface.IOperationLogService;
                log.AddLog(Ufida.T.EAP.CommonDTO.BringType.PrintSetting, module, PrintService.GetMenuCodeByVoucherName(vouchername), p0, Ufida.T.EAP.CommonDTO.Status.Success, string.Empty, vouchername);
            }
        }

        /// <summary>The voucher's chosen templates for the user, as JSON (ID, Title, IsDefault, TemplateType).</summary>
        public string GetPrintTemplateList(string vouchername, string printClass)
        {
            var list = new List<object>();
            foreach (var template in PrintService.GetSelectTemplateList(vouchername, string.Empty, UserId, printClass))
            {
                list.Add(new { template.ID, template.Title, template.IsDefault, template.TemplateType });
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(list);
        }

        /// <summary>The parameters of the print task that the print page set up (its print class), printed at once.</summary>
        public TransParam GetDefaultTransParam()
        {
            var task = Ufida.T.EAP.Print.Print4NetPages.PrintCache.PrintSessionCache["printtask"] as Ufida.T.EAP.Print.Print4NetPages.PrintTaskMeta;
            return new TransParam { Async = "0", IsCloudPrint = false, PrintClass = task == null ? string.Empty : task.PrintClass };
        }

        public string GetBillOneTask(TransParam tparam, object p1)
        {
            throw new NotImplementedException();
        }

        public bool IsTransUnicode()
        {
            throw new NotImplementedException();
        }

        /// <summary>The print center (the print engine's page of vouchers to print) isn't here: no print comes from it.</summary>
        public bool IsFromPrintCenter()
        {
            return false;
        }

        public void SetSystemDefPrinter(string printer_Decode)
        {
            Write(Key("DefPrinter"), printer_Decode);
        }

        public void SetSystemPrinterList(string printerlist_Decode)
        {
            Write(Key("Printers"), printerlist_Decode);
        }

        public string GetDsName()
        {
            return PrintService.GetDsName();
        }

        public string GetTs(string templateID)
        {
            return PrintService.GetTemplateTs(templateID);
        }

        public bool GetDisplayMoreOper(string voucherName)
        {
            throw new NotImplementedException();
        }

        public string GetInvoiceListXMLStyle()
        {
            throw new NotImplementedException();
        }

        public string GetInvoiceListXMLData()
        {
            throw new NotImplementedException();
        }

        public string GetReportAutonum()
        {
            throw new NotImplementedException();
        }

        /// <summary>The user's print options of the voucher, as SetPrintBussetting kept them (empty where none).</summary>
        public object GetPrintBusSetting(string vouchername)
        {
            return Read(Key("BusSetting", vouchername));
        }

        /// <summary>The printer's settings for the template, where the printer has its own; else the template's print settings.</summary>
        public object GetPrintSettingWithPrinter(string vouchername, string templateid, string printclass, string printer)
        {
            foreach (System.Data.DataRow row in PrintService.GetPrintCfgListByTemplateId(templateid, printclass).Rows)
            {
                if (row["PrinterName"] as string == printer)
                {
                    return row["PrintCfg"] as string;
                }
            }
            return GetPrintSetting(vouchername, templateid, printclass);
        }

        public void SetPrintBussetting(string voucherName, string setingstr)
        {
            Write(Key("BusSetting", voucherName), setingstr);
        }

        /// <summary>The user's print settings of the template (as SaveprintsettingDB kept them: the settings and their JSON), read once
        /// into the session; null where none are kept.</summary>
        public object GetPrintSetting(string vouchername, string templateid, string printclass)
        {
            string sessionKey = "PrintSetting." + templateid + "." + vouchername + "." + printclass;
            object cached = TPContext.Current.Session[sessionKey];
            if (cached == null)
            {
                string printset = Read(Key("PrintSetting", templateid, vouchername, printclass));
                if (printset == string.Empty)
                {
                    return null;
                }
                cached = new Dictionary<string, string>
                {
                    { "printsetstr", printset },
                    { "jsonstr", Read(Key("PrintSettingJson", templateid, vouchername, printclass)) }
                };
                TPContext.Current.Session[sessionKey] = cached;
            }
            return cached;
        }

        /// <summary>The print task that the print page set up.</summary>
        public object GetPrintparameter()
        {
            return Ufida.T.EAP.Print.Print4NetPages.PrintCache.PrintSessionCache["printtask"];
        }

        public void ClearPrintSetSession(string templateid, string voucherName, string printclass)
        {
            TPContext.Current.Session.Remove("PrintSetting." + templateid + "." + voucherName + "." + printclass);
        }

        public void SaveprintsettingDB(string templateid, string voucherName, string printsetstr, string jsonstr, string printclass)
        {
            Write(Key("PrintSetting", templateid, voucherName, printclass), printsetstr);
            Write(Key("PrintSettingJson", templateid, voucherName, printclass), jsonstr);
            ClearPrintSetSession(templateid, voucherName, printclass);
        }

        /// <summary>The user's print offset of the template as XML (horizontal, vertical); empty where none is kept.</summary>
        public string GetPrintOffset(string templateid)
        {
            string offset = Read(Key("Offset", templateid));
            if (offset == string.Empty)
            {
                return string.Empty;
            }
            string[] parts = offset.Split('\n');
            return new System.Xml.Linq.XElement("PrintOffset", new System.Xml.Linq.XElement("HOffset", parts[0]), new System.Xml.Linq.XElement("VOffset", parts[1]))
                .ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        public void SetPrintOffset(string templateid, string hooffset, string veoffset)
        {
            Write(Key("Offset", templateid), (hooffset ?? string.Empty) + "\n" + (veoffset ?? string.Empty));
        }

        public void LoadReportDisplayCurrnetData(string templateid, string reportName, string printclass, string taskSessionID)
        {
            throw new NotImplementedException();
        }

        public string GetReportTemplateJS(string reportName)
        {
            throw new NotImplementedException();
        }

        public void SetReportColWidth(string val)
        {
            throw new NotImplementedException();
        }

        public bool GetIsPrintCurrFilter(string dirname)
        {
            throw new NotImplementedException();
        }

        public string GetDirDynProByName(string dirName)
        {
            return Read(Key("DirDynPro", dirName));
        }

        public void SetDirDynProByName(string dirName, string dynPro)
        {
            Write(Key("DirDynPro", dirName), dynPro);
        }

        /// <summary>The voucher's highest print count: the print limits are set in the print settings, and none is set here, so no
        /// voucher has one (empty).</summary>
        public string GetMaxPrintCount(string voucherName)
        {
            return string.Empty;
        }

        private static int Printed(string voucherName, string dtoId)
        {
            lock (printCounts)
            {
                int count;
                printCounts.TryGetValue(voucherName + "\n" + dtoId, out count);
                return count;
            }
        }

        /// <summary>"printed|left": how often the voucher was printed, and how often it may still be (empty: no limit).</summary>
        public string GetPrintCount(string voucherName, string dtoId)
        {
            int printed = Printed(voucherName, dtoId);
            int max;
            string left = int.TryParse(GetMaxPrintCount(voucherName), out max) && max > 0 ? System.Math.Max(0, max - printed).ToString() : string.Empty;
            return printed + "|" + left;
        }

        /// <summary>Adds nCount prints to the voucher's count.</summary>
        public void UpdatePrintCount(string voucherName, string dtoId, int nCount)
        {
            lock (printCounts)
            {
                printCounts[voucherName + "\n" + dtoId] = Printed(voucherName, dtoId) + nCount;
            }
        }

        /// <summary>Adds the prints of "voucher;id;count||...": "0" when all were within their limits (none is set here).</summary>
        public string BatchUpdatePrintCount(string printinfo)
        {
            foreach (string item in (printinfo ?? string.Empty).Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Split(';');
                UpdatePrintCount(parts[0], parts[1], int.Parse(parts[2]));
            }
            return "0";
        }

        /// <summary>Whether the prints of "id;count||..." stay within the voucher's limit: true where it has none, else the
        /// printable part.</summary>
        public object CheckPrintCount(string voucherName, string printInfo)
        {
            int max;
            if (!int.TryParse(GetMaxPrintCount(voucherName), out max) || max <= 0)
            {
                return true;
            }
            var printable = new List<string>();
            foreach (string item in (printInfo ?? string.Empty).Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Split(';');
                if (Printed(voucherName, parts[0]) + int.Parse(parts[1]) <= max)
                {
                    printable.Add(item);
                }
            }
            return string.Join("||", printable);
        }

        /// <summary>Whether the prints of "id;count||..." may be counted: true while they stay within the voucher's limit.</summary>
        public bool CheckPrintCache(string voucherName, string printInfo)
        {
            object checkd = CheckPrintCount(voucherName, printInfo);
            return checkd is bool ? (bool)checkd : (string)checkd == (printInfo ?? string.Empty).Trim('|');
        }

        /// <summary>Adds the prints of "id;count||..." to the voucher's counts.</summary>
        public void UpdatePrintCountAsync(string voucherName, string printInfo)
        {
            foreach (string item in (printInfo ?? string.Empty).Split(new[] { "||" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = item.Split(';');
                UpdatePrintCount(voucherName, parts[0], int.Parse(parts[1]));
            }
        }
    }
}
