// Stand-in for Ufida.T.EAP.Report.DTO.ReportTableCol, a report's column, which no part holds: written from its callers.
namespace Ufida.T.EAP.Report.DTO
{
    public class ReportTableCol
    {
        public string Title { get; set; }
        public string FieldName { get; set; }
        public string SelectFieldName { get; set; }
        public bool CanDisplay { get; set; }
        public bool Isbundle { get; set; }
    }
}
