// Stand-in for Ufida.T.TUFO.FormReport.DTO.ReportFormulaTypeDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class ReportFormulaTypeDTO
    {
        public bool IsVisible { get; set; }
        public string TypeName { get; set; }
        public string TypeID { get; set; }
        public string IdParent { get; set; }
        public int IsEndNode { get; set; }
        public int TypeLevel { get; set; }
    }
}
