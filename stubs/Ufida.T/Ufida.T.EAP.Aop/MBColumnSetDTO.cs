// Stand-in for Ufida.T.EAP.Aop.MBColumnSetDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MBColumnSetDTO
    {
        public bool IsSystem { get; set; }
        public bool CanNegative { get; set; }
        public bool IsNegativeFormat { get; set; }
        public dynamic Groupid { get; set; }
        public dynamic RowWidth { get; set; }
        public object ID { get; set; }
        public object Field { get; set; }
        public object Caption { get; set; }
        public object ShowCaption { get; set; }
        public object FieldType { get; set; }
        public object ColPos { get; set; }
        public object IsSelected { get; set; }
        public object AllowSetTitle { get; set; }
        public object IsTitle { get; set; }
        public object AllowSelect { get; set; }
        public object AllowSetGroup { get; set; }
    }
}
