// Stand-in for the form reports' key word service (IKeyWords), which no part holds: keeps the key words that templates
// and reports are given in memory, under the template's or report's id (ReportKeyWordsDataDTO.ID).
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.TUFO.FormReport.DTO;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public class KeyWordsService : IKeyWords
    {
        private readonly List<ReportKeyWordsDataDTO> templateKeyWords = new List<ReportKeyWordsDataDTO>();
        private readonly List<ReportKeyWordsDataDTO> reportKeyValues = new List<ReportKeyWordsDataDTO>();

        /// <summary>Keeps each key word under its template; one of the same name there is replaced.</summary>
        public bool CreateTemplateKeyWords(List<ReportKeyWordsDataDTO> listAddReportKeyWord)
        {
            return Keep(templateKeyWords, listAddReportKeyWord);
        }

        /// <summary>The template's key words, in their order (SortId).</summary>
        public List<ReportKeyWordsDataDTO> GetTemplateKeyWords(string pageId)
        {
            return Of(templateKeyWords, pageId);
        }

        public List<ReportKeyWordsDataDTO> GetTemplateKeyWords(string pageId, bool p1)
        {
            return Of(templateKeyWords, pageId);
        }

        /// <summary>The report's key words with their values.</summary>
        public List<ReportKeyWordsDataDTO> GetReportKeyValue(object pageId)
        {
            return Of(reportKeyValues, Convert.ToString(pageId));
        }

        public void DelReportKeyWords(string reportId)
        {
            lock (reportKeyValues)
            {
                reportKeyValues.RemoveAll(k => string.Equals(k.ID, reportId, StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>Keeps each key value under its report; one of the same name there is replaced.</summary>
        public bool CreateReportKeyValue(List<ReportKeyWordsDataDTO> keyWordsList)
        {
            return Keep(reportKeyValues, keyWordsList);
        }

        public bool HasReportSearchItem(int infoId, string p1, ReportKeyWordsDataTypeDTO p2)
        {
            throw new NotImplementedException();
        }

        public List<Ufida.T.EAP.QueryExt.DTO.ReportKeyWordsDTO> GetAllKeyWords()
        {
            throw new NotImplementedException();
        }

        private static bool Keep(List<ReportKeyWordsDataDTO> kept, List<ReportKeyWordsDataDTO> given)
        {
            lock (kept)
            {
                foreach (ReportKeyWordsDataDTO key in given ?? new List<ReportKeyWordsDataDTO>())
                {
                    kept.RemoveAll(k => string.Equals(k.ID, key.ID, StringComparison.OrdinalIgnoreCase) && string.Equals(k.KeyName, key.KeyName, StringComparison.OrdinalIgnoreCase));
                    kept.Add(Copy(key));
                }
            }
            return true;
        }

        private static List<ReportKeyWordsDataDTO> Of(List<ReportKeyWordsDataDTO> kept, string id)
        {
            lock (kept)
            {
                return kept.Where(k => string.Equals(k.ID, id, StringComparison.OrdinalIgnoreCase)).OrderBy(k => k.SortId).Select(Copy).ToList();
            }
        }

        private static ReportKeyWordsDataDTO Copy(ReportKeyWordsDataDTO key)
        {
            return new ReportKeyWordsDataDTO { ID = key.ID, KeyName = key.KeyName, KeyValue = key.KeyValue, KeyDataType = key.KeyDataType, SortId = key.SortId, Code = key.Code, Name = key.Name };
        }
    }
}
