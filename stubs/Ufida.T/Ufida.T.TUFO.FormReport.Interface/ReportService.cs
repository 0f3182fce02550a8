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
        private readonly Dictionary<string, ReportFormatDTO> formats = new Dictionary<string, ReportFormatDTO>(StringComparer.OrdinalIgnoreCase);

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
                formats[updateDTO.ReportID] = reportFormatDTO;
            }
            return true;
        }

        /// <summary>The report's format (its file); null where the report isn't kept.</summary>
        public ReportFormatDTO GetReportFormatByID(string iD)
        {
            ReportFormatDTO format;
            lock (reports)
            {
                return formats.TryGetValue(iD ?? string.Empty, out format) ? format : null;
            }
        }

        /// <summary>Whether a report of the template holds every one of the key words with the same value.</summary>
        public bool HasSameReport(string templateId, List<ReportKeyWordsDataDTO> keyList)
        {
            var conditions = (keyList ?? new List<ReportKeyWordsDataDTO>()).Select(k => new KeyValuePair<string, string>(k.KeyName, k.KeyValue ?? string.Empty)).ToList();
            return GetReportBasicByTemplateID(templateId).Any(r => Holds(r.ReportID, conditions));
        }

        /// <summary>The condition on the key words that hold a value: KeyName='value', joined with and.</summary>
        public string CreateKeyQuery(Dictionary<string, ReportKeyWordsDataDTO> keyDictionary)
        {
            return KeyQuery(keyDictionary, false);
        }

        /// <summary>The condition on all the key words, an empty value too: KeyName='value', joined with and.</summary>
        public string CreateKeyQueryContainEmpty(Dictionary<string, ReportKeyWordsDataDTO> dictKeywords)
        {
            return KeyQuery(dictKeywords, true);
        }

        private static string KeyQuery(Dictionary<string, ReportKeyWordsDataDTO> keys, bool withEmpty)
        {
            return string.Join(" and ", (keys ?? new Dictionary<string, ReportKeyWordsDataDTO>()).Values
                .Where(k => withEmpty || !string.IsNullOrEmpty(k.KeyValue))
                .Select(k => k.KeyName + "='" + (k.KeyValue ?? string.Empty).Replace("'", "''") + "'"));
        }

        /// <summary>The reports that the conditions hold for, in the order they came: the pages' TemplateId='id' and the
        /// key word conditions of CreateKeyQuery (Name='value' joined with and).</summary>
        public List<ReportBasicDTO> GetReportBasicByWhere(string conditonString, string queryString, string currentSubSys)
        {
            var conditions = System.Text.RegularExpressions.Regex.Matches((conditonString ?? string.Empty) + " and " + (queryString ?? string.Empty), @"(\w+)\s*=\s*'((?:[^']|'')*)'")
                .Cast<System.Text.RegularExpressions.Match>()
                .Select(m => new KeyValuePair<string, string>(m.Groups[1].Value, m.Groups[2].Value.Replace("''", "'"))).ToList();
            string templateId = conditions.Where(c => string.Equals(c.Key, "TemplateId", StringComparison.OrdinalIgnoreCase)).Select(c => c.Value).FirstOrDefault();
            conditions.RemoveAll(c => string.Equals(c.Key, "TemplateId", StringComparison.OrdinalIgnoreCase));
            List<ReportBasicDTO> all;
            lock (reports)
            {
                all = reports.ToList();
            }
            return all.Where(r => (templateId == null || string.Equals(r.TemplateId, templateId, StringComparison.OrdinalIgnoreCase)) && Holds(r.ReportID, conditions)).ToList();
        }

        /// <summary>Whether the report's key words hold each name with its value (a key word that the report lacks holds
        /// the empty value).</summary>
        private bool Holds(string reportId, List<KeyValuePair<string, string>> conditions)
        {
            List<ReportKeyWordsDataDTO> kept;
            lock (reports)
            {
                if (!keyWords.TryGetValue(reportId ?? string.Empty, out kept))
                {
                    kept = new List<ReportKeyWordsDataDTO>();
                }
                return conditions.All(c => (kept.Where(k => string.Equals(k.KeyName, c.Key, StringComparison.OrdinalIgnoreCase)).Select(k => k.KeyValue ?? string.Empty).FirstOrDefault() ?? string.Empty) == c.Value);
            }
        }

        /// <summary>Replaces a kept report, its format, data and key words (a format or key words not given stay as they
        /// were); refused where it isn't kept.</summary>
        public bool UpdateReport(ReportBasicDTO _ReportBasicDTO, ReportFormatDTO _ReportFormatDTO, List<ReportDataDTO> reportDataList, List<ReportKeyWordsDataDTO> keyWordsDataList)
        {
            if (_ReportBasicDTO == null || GetReportBasicByID(_ReportBasicDTO.ReportID) == null)
            {
                return false;
            }
            lock (reports)
            {
                reports.RemoveAll(r => string.Equals(r.ReportID, _ReportBasicDTO.ReportID, StringComparison.OrdinalIgnoreCase));
                reports.Add(_ReportBasicDTO);
                keyWords[_ReportBasicDTO.ReportID] = keyWordsDataList ?? keyWords[_ReportBasicDTO.ReportID];
                data[_ReportBasicDTO.ReportID] = reportDataList ?? new List<ReportDataDTO>();
                formats[_ReportBasicDTO.ReportID] = _ReportFormatDTO ?? GetReportFormatByID(_ReportBasicDTO.ReportID);
            }
            return true;
        }

        /// <summary>The children of a node of the reference tree, one row each (Name, value, isType, TypeLevel, IsEndNode):
        /// under the top ("0") the report types, under a type its templates (leaves where templates are chosen), under a
        /// template (valueType "Template") its reports.</summary>
        public Ufida.T.EAP.Data.UFTable GetRefTreeTable(string nodeValue, string valueType, string currentOperatorType)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("Name");
            table.Columns.Add("value");
            table.Columns.Add("isType", typeof(bool));
            table.Columns.Add("TypeLevel", typeof(int));
            table.Columns.Add("IsEndNode", typeof(bool));
            if (nodeValue == "0")
            {
                foreach (ReportTypeDTO type in Ufida.T.EAP.Aop.ServiceFactory.getService<IReportType>().GetAllReportType())
                {
                    table.Rows.Add(type.TypeName, type.TypeID, true, 1, false);
                }
            }
            else if (string.Equals(valueType, "Template", StringComparison.OrdinalIgnoreCase))
            {
                foreach (ReportBasicDTO report in GetReportBasicByTemplateID(nodeValue))
                {
                    table.Rows.Add(report.ReportName, report.ReportID, false, 3, true);
                }
            }
            else
            {
                bool templatesChosen = string.Equals(currentOperatorType, "Template", StringComparison.OrdinalIgnoreCase);
                foreach (ReportTemplateBasicDTO template in (List<ReportTemplateBasicDTO>)Ufida.T.EAP.Aop.ServiceFactory.getService<ITemplateInterface>().GetTemplateBasicByTypeID(null, nodeValue))
                {
                    table.Rows.Add(template.Name, template.TemplateID, false, 2, templatesChosen);
                }
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }

        public void GetReportBasicBySubSys(string currentSubSys)
        {
            throw new NotImplementedException();
        }

        /// <summary>The messages of the report's check formulas that its data fails. The check formulas are the formula
        /// engine's, which is not rebuilt, and no template holds one here: a kept report raises none; an unknown one is
        /// refused.</summary>
        public ICollection<string> CheckReportData(string reportId)
        {
            if (GetReportBasicByID(reportId) == null)
            {
                throw new ArgumentException("No report " + reportId + " is kept.");
            }
            return new List<string>();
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

    }
}
