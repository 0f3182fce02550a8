// Stand-in for Ufida.T.TUFO.FormReport.UIP.FormReportControlerBase, the form reports' page base, which no part holds: an RWS page,
// written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.UIP
{
    public class FormReportControlerBase : global::Lanmeria.EAP.RWS.Base.Abstractions.PageAspx
    {
        /// <summary>The signed-in user; none before sign-in.</summary>
        public global::Ufida.T.EAP.DataStruct.Context.UserInfo CurrentUser
        {
            get { return global::Ufida.T.EAP.DataStruct.Context.TPContext.Current.User; }
        }

        protected virtual void InitForm()
        {
        }

        /// <summary>The form reports' text for a resource name (the name itself where the resources hold none).</summary>
        public string GetResourceName(string p0)
        {
            return ResourceHelper.GetResourceValue("FormReport", p0);
        }

        /// <summary>Where a page finds no signed-in user: the request ends refused (sign-in is not rebuilt).</summary>
        public void HandleException()
        {
            throw new System.Web.HttpException(401, "No user is signed in.");
        }

        /// <summary>What the page works on (a template, a report, its data) and how (new, edit, view, import, export).</summary>
        public enum OperatorType
        {
            Template,
            ReportTemplate,
            ReportData,
            Report,
            New,
            Edit,
            View,
            ShowList,
            ShowTemplate,
            IMPORT,
            EXPORT,
            IsReportOperator,
            IsTemplateOperator
        }

        private OperatorType? currentOperatorType;

        /// <summary>The operator type that the page set, else the one that the request names under OperateTypeParaName
        /// (any case); Template where it names none.</summary>
        public OperatorType CurrentOperatorType
        {
            get
            {
                OperatorType named;
                if (currentOperatorType.HasValue)
                {
                    return currentOperatorType.Value;
                }
                return Enum.TryParse(global::Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString(OperateTypeParaName), true, out named) ? named : OperatorType.Template;
            }
            set { currentOperatorType = value; }
        }
        public string ThemeName { get; set; }
        private string currentSubSys;

        /// <summary>The form reports' subsystem that the page works in: the one set, else the request's SubSysId ("" where none).</summary>
        public string CurrentSubSys
        {
            get { return currentSubSys ?? global::Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("SubSysId"); }
            set { currentSubSys = value; }
        }
        /// <summary>The request parameter that names the operator type.</summary>
        public string OperateTypeParaName { get; set; } = "OperatorType";
        public string templeFileRoot { get; set; }
        /// <summary>What an uploaded import file turned out to be, and how far its unzipping went.</summary>
        public enum UnZipFlag
        {
            IsZipFile,
            IsCllOrExcelFile,
            Unziping,
            UnzipSuccess
        }
        public dynamic UploadParam { get; set; }
        public dynamic UploadPosition { get; set; }
        public dynamic UniquePathType { get; set; }
        public string extendScript { get; set; }
        /// <summary>The signed-in user, as the form-report pages name it.</summary>
        public global::Ufida.T.EAP.DataStruct.Context.UserInfo ThisUser
        {
            get { return CurrentUser; }
        }
        public string CellName { get; set; }

        public dynamic VeryFormula(string formula, int curCols, int curRows)
        {
            throw new NotImplementedException();
        }

        public string VeryFormula(string formulaText)
        {
            throw new NotImplementedException();
        }

        /// <summary>Adds to the list the key words of the template that it doesn't name yet (by name, any case), in their
        /// order, with the values that the template holds for them.</summary>
        public void SetKeyList(System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyList, string templateTypeId)
        {
            var keyWords = global::Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.TUFO.FormReport.Interface.IKeyWords>();
            foreach (Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO key in keyWords.GetTemplateKeyWords(templateTypeId))
            {
                if (!keyList.Exists(k => string.Equals(k.KeyName, key.KeyName, StringComparison.OrdinalIgnoreCase)))
                {
                    keyList.Add(key);
                }
            }
        }

        public void SetKeyListByTemplateID(System.Collections.Generic.List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyWordsDataList, string templateId)
        {
            SetKeyList(keyWordsDataList, templateId);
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
            CurrentSubSys = subSysId;
        }

        /// <summary>Adds to extendScript the client extension scripts registered for the subsystem's report view:
        /// the platform's extension store isn't here, so none are registered and extendScript stays as it is.</summary>
        public void GetExtendScript(string currentSubSys, string pageId, global::Ufida.T.EAP.QueryExt.DTO.Report_ClientExtendDTO.ReportExtendType reportView)
        {
        }
    }
}
