// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportKeyWordsDataDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportKeyWordsDataDTO
    {
        public string KeyName { get; set; }
        public string KeyValue { get; set; }
        public ReportKeyWordsDataTypeDTO KeyDataType { get; set; }
        public string ID { get; set; }
        public int SortId { get; set; }
        public dynamic Ts { get; set; }
        public dynamic Code { get; set; }
        public dynamic Name { get; set; }
    }
}
