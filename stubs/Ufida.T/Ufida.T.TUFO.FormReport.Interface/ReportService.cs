// Stand-in for the form reports' report service (IReportInterface), which no part holds: keeps the reports that it is
// given in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.TUFO.FormReport.DTO;

namespace Ufida.T.TUFO.FormReport.Interface
{
    public class ReportService : IReportInterface
    {
        private readonly List<ReportBasicDTO> reports = new List<ReportBasicDTO>();
        private readonly Dictionary<string, List<ReportKeyWordsDataDTO>> keyWords = new Dictionary<string, List<ReportKeyWordsDataDTO>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<ReportDataDTO>> data = new Dictionary<string, List<ReportDataDTO>>(StringComparer.OrdinalIgnoreCase);

        public dynamic GetReportId()
        {
            return Guid.NewGuid().ToString();
        }

        /// <summary>The reports made from a template, in the order they came.</summary>
        public List<ReportBasicDTO> GetReportBasicByTemplateID(string templateId)
        {
            lock (reports)
            {
                return reports.Where(r => string.Equals(r.TemplateId, templateId, StringComparison.OrdinalIgnoreCase)).ToList();
            }
        }

        public ReportBasicDTO GetReportBasicByID(object p0)
        {
            string id = Convert.ToString(p0);
            lock (reports)
            {
                return reports.FirstOrDefault(r => string.Equals(r.ReportID, id, StringComparison.OrdinalIgnoreCase));
            }
        }

        public List<ReportDataDTO> GetReportDataByID(string reportId)
        {
            List<ReportDataDTO> list;
            lock (reports)
            {
                return data.TryGetValue(reportId ?? string.Empty, out list) ? new List<ReportDataDTO>(list) : new List<ReportDataDTO>();
            }
        }

        /// <summary>Keeps a new report with its data and key words; refused where its id is missing or taken.</summary>
        public bool CreateReport(ReportBasicDTO updateDTO, ReportFormatDTO reportFormatDTO, List<ReportDataDTO> detailList, List<ReportKeyWordsDataDTO> keyList, ReportFlagDTO flag)
        {
            if (updateDTO == null || string.IsNullOrEmpty(updateDTO.ReportID) || GetReportBasicByID(updateDTO.ReportID) != null)
            {
                return false;
            }
            lock (reports)
            {
                updateDTO.ReportFlag = flag;
                reports.Add(updateDTO);
                keyWords[updateDTO.ReportID] = keyList ?? new List<ReportKeyWordsDataDTO>();
                data[updateDTO.ReportID] = detailList ?? new List<ReportDataDTO>();
            }
            return true;
        }

        public ReportFormatDTO GetReportFormatByID(string iD)
        {
            throw new NotImplementedException();
        }

        public bool HasSameReport(string templateId, List<ReportKeyWordsDataDTO> keyList)
        {
            throw new NotImplementedException();
        }

        public string CreateKeyQuery(Dictionary<string, ReportKeyWordsDataDTO> keyDictionary)
        {
            throw new NotImplementedException();
        }

        public List<ReportBasicDTO> GetReportBasicByWhere(string conditonString, string queryString, string currentSubSys)
        {
            throw new NotImplementedException();
        }

        public bool UpdateReport(ReportBasicDTO _ReportBasicDTO, ReportFormatDTO _ReportFormatDTO, List<ReportDataDTO> reportDataList, List<ReportKeyWordsDataDTO> keyWordsDataList)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable GetRefTreeTable(string nodeValue, string valueType, string currentOperatorType)
        {
            throw new NotImplementedException();
        }

        public void GetReportBasicBySubSys(string currentSubSys)
        {
            throw new NotImplementedException();
        }

        public ICollection<string> CheckReportData(string reportId)
        {
            throw new NotImplementedException();
        }

        public string GetReportDataByCode(string tepCode, string _keyCode)
        {
            throw new NotImplementedException();
        }

        public string GetReportDataByTemplateCode(string tepCode, string _keyCode, Dictionary<string, ReportKeyWordsDataDTO> keyValueList)
        {
            throw new NotImplementedException();
        }

        public string GetReportDataByTemplateCode(string bblx, string queryYear, string queryMonth, string getDataDate, string dwbm, string p5)
        {
            throw new NotImplementedException();
        }

        public string CreateKeyQueryContainEmpty(Dictionary<string, ReportKeyWordsDataDTO> dictKeywords)
        {
            throw new NotImplementedException();
        }
    }
}
