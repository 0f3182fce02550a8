// Stand-in for Ufida.T.TUFO.FormReport.Interface.IKeyWords, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public interface IKeyWords
    {
        bool CreateTemplateKeyWords(List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> listAddReportKeyWord);

        List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> GetTemplateKeyWords(string pageId);

        List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> GetTemplateKeyWords(string pageId, bool p1);

        List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> GetReportKeyValue(object pageId);

        void DelReportKeyWords(string reportId);

        bool CreateReportKeyValue(List<Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO> keyWordsList);

        bool HasReportSearchItem(int infoId, string p1, Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataTypeDTO p2);

        List<Ufida.T.EAP.QueryExt.DTO.ReportKeyWordsDTO> GetAllKeyWords();
    }
}
