// Stand-in for Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase, the form reports' page base, which no part holds: an RWS page,
// written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.UIP
{
    public class FormReportControlerBase : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        public dynamic ScrollBars { get; set; }
        public dynamic HttpGetter { get; set; }
        public dynamic CurrentUser { get; set; }

        protected virtual void InitForm()
        {
        }

        public string GetResourceName(string p0)
        {
            throw new NotImplementedException();
        }

        public void HandleException()
        {
            throw new NotImplementedException();
        }

        public dynamic CurrentOperatorType { get; set; }
        public dynamic OperatorType { get; set; }
        public string ThemeName { get; set; }
        public string CurrentSubSys { get; set; }
        public string OperateTypeParaName { get; set; }
        public string templeFileRoot { get; set; }
        public dynamic UnZipFlag { get; set; }
        public dynamic UploadParam { get; set; }
        public dynamic UploadPosition { get; set; }
        public dynamic UniquePathType { get; set; }
        public string extendScript { get; set; }
        public dynamic ThisUser { get; set; }
        public dynamic TPDeployment { get; set; }
        public dynamic ControlType { get; set; }
        public string CellName { get; set; }

        public dynamic VeryFormula(string formula, int curCols, int curRows)
        {
            throw new NotImplementedException();
        }

        public string VeryFormula(string formulaText)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(object p0)
        {
            throw new NotImplementedException();
        }

        public void SetKeyList(System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyList, string templateTypeId)
        {
            throw new NotImplementedException();
        }

        public void SetKeyListByTemplateID(System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyWordsDataList, string templateId)
        {
            throw new NotImplementedException();
        }

        public bool IsAccountManager()
        {
            throw new NotImplementedException();
        }

        public dynamic TransCharXML(string p0)
        {
            throw new NotImplementedException();
        }

        public void creTitleMapKeyValue(string templateId, System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyWordsList)
        {
            throw new NotImplementedException();
        }

        public Tuple<string, string> getQueryBeginEndDate(System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keywordsList)
        {
            throw new NotImplementedException();
        }

        public void getQueryValue(string key, System.Collections.Generic.Dictionary<string, string> keysData)
        {
            throw new NotImplementedException();
        }

        public void RegisterClientScriptBlock(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public void SetSubSys(string subSysId)
        {
            throw new NotImplementedException();
        }

        public global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext ProcessPostData(Func<global::Lanmeria.EAP.RWS.Base.Contexts.PageLoadContext> button1_Click)
        {
            throw new NotImplementedException();
        }

        public void GetExtendScript(string currentSubSys, string pageId, object reportView)
        {
            throw new NotImplementedException();
        }
    }
}
