// Stand-in for Ufida.T.TUFO.FormReport.DTO.TemplateChangeFlagDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.TUFO.FormReport.DTO
{
    public class TemplateChangeFlagDTO
    {
        public static dynamic 已经改变 { get; set; }
        public static dynamic ModelNotChanged { get; set; }
        public static dynamic CllDataChangedTemplate { get; set; }
        public static dynamic Unchanged { get; set; }
        public static dynamic LOCALSELECT { get; set; }
    }
}
