// Stand-in for Ufida.T.EAP.Aop.PrintCoreApi, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class PrintCoreApi
    {
        public void WriteOptLog(string p0, string vouchername)
        {
            throw new NotImplementedException();
        }

        public string GetPrintTemplateList(string vouchername, string printClass)
        {
            throw new NotImplementedException();
        }

        public TransParam GetDefaultTransParam()
        {
            throw new NotImplementedException();
        }

        public string GetBillOneTask(TransParam tparam, object p1)
        {
            throw new NotImplementedException();
        }

        public bool IsTransUnicode()
        {
            throw new NotImplementedException();
        }

        public bool IsFromPrintCenter()
        {
            throw new NotImplementedException();
        }

        public void SetSystemDefPrinter(string printer_Decode)
        {
            throw new NotImplementedException();
        }

        public void SetSystemPrinterList(string printerlist_Decode)
        {
            throw new NotImplementedException();
        }

        public string GetDsName()
        {
            throw new NotImplementedException();
        }

        public string GetTs(string templateID)
        {
            throw new NotImplementedException();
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

        public object GetPrintBusSetting(string vouchername)
        {
            throw new NotImplementedException();
        }

        public object GetPrintSettingWithPrinter(string vouchername, string templateid, string printclass, string printer)
        {
            throw new NotImplementedException();
        }

        public void SetPrintBussetting(string voucherName, string setingstr)
        {
            throw new NotImplementedException();
        }

        public object GetPrintSetting(string vouchername, string templateid, string printclass)
        {
            throw new NotImplementedException();
        }

        public object GetPrintparameter()
        {
            throw new NotImplementedException();
        }

        public void ClearPrintSetSession(string templateid, string voucherName, string printclass)
        {
            throw new NotImplementedException();
        }

        public void SaveprintsettingDB(string templateid, string voucherName, string printsetstr, string jsonstr, string printclass)
        {
            throw new NotImplementedException();
        }

        public string GetPrintOffset(string templateid)
        {
            throw new NotImplementedException();
        }

        public void SetPrintOffset(string templateid, string hooffset, string veoffset)
        {
            throw new NotImplementedException();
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
            throw new NotImplementedException();
        }

        public void SetDirDynProByName(string dirName, string dynPro)
        {
            throw new NotImplementedException();
        }

        public string GetMaxPrintCount(string voucherName)
        {
            throw new NotImplementedException();
        }

        public string GetPrintCount(string voucherName, string dtoId)
        {
            throw new NotImplementedException();
        }

        public void UpdatePrintCount(string voucherName, string dtoId, int nCount)
        {
            throw new NotImplementedException();
        }

        public string BatchUpdatePrintCount(string printinfo)
        {
            throw new NotImplementedException();
        }

        public object CheckPrintCount(string voucherName, string printInfo)
        {
            throw new NotImplementedException();
        }

        public bool CheckPrintCache(string voucherName, string printInfo)
        {
            throw new NotImplementedException();
        }

        public void UpdatePrintCountAsync(string voucherName, string printInfo)
        {
            throw new NotImplementedException();
        }
    }
}
