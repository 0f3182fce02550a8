// Stand-in for Ufida.T.AA.DTO.QualityInspectProjectDetailDTO, which no part holds: written from its callers. One inspection
// of a quality inspection's project line: its number (the detail page's column detail_{n}) and its result, an item of
// the inspection results (enumeration 56095).
namespace Ufida.T.AA.DTO
{
    public class QualityInspectProjectDetailDTO
    {
        public object ID { get; set; }
        public object IdQualityInspectProjectDTO { get; set; }
        public int? SequenceNumber { get; set; }
        public string InspectResult { get; set; }
    }
}
