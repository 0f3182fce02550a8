// Stand-in for Ufida.T.TUFO.FormReport.Interface.IReportInterface, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IReportInterface
    {
        Ufida.T.TUFO.FormReport.DTO.ReportFormatDTO GetReportFormatByID(string iD);

        List<Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO> GetReportBasicByTemplateID(string templateId);

        Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO GetReportBasicByID(object p0);

        dynamic GetReportId();

        bool HasSameReport(string templateId, List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyList);

        string CreateKeyQuery(Dictionary<string, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyDictionary);

        List<Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO> GetReportBasicByWhere(string conditonString, string queryString, string currentSubSys);

        bool UpdateReport(Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO _ReportBasicDTO, Ufida.T.TUFO.FormReport.DTO.ReportFormatDTO _ReportFormatDTO, List<Ufida.T.TUFO.FormReport.DTO.ReportDataDTO> reportDataList, List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyWordsDataList);

        Ufida.T.EAP.Data.UFTable GetRefTreeTable(string nodeValue, string valueType, string currentOperatorType);

        void GetReportBasicBySubSys(string currentSubSys);

        List<Ufida.T.TUFO.FormReport.DTO.ReportDataDTO> GetReportDataByID(string reportId);

        bool CreateReport(Ufida.T.TUFO.FormReport.DTO.ReportBasicDTO updateDTO, Ufida.T.TUFO.FormReport.DTO.ReportFormatDTO reportFormatDTO, List<Ufida.T.TUFO.FormReport.DTO.ReportDataDTO> detailList, List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyList, Ufida.T.TUFO.FormReport.DTO.ReportFlagDTO 工作中);

        ICollection<string> CheckReportData(string reportId);

        string GetReportDataByCode(string tepCode, string _keyCode);

        string GetReportDataByTemplateCode(string tepCode, string _keyCode, Dictionary<string, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyValueList);

        string GetReportDataByTemplateCode(string bblx, string queryYear, string queryMonth, string getDataDate, string dwbm, string p5);

        string CreateKeyQueryContainEmpty(Dictionary<string, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> dictKeywords);
    }
}
