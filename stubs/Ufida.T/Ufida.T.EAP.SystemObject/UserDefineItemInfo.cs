// Stand-in for Ufida.T.EAP.SystemObject.UserDefineItemInfo (a user-defined item: field, title, type, where it applies), which no part holds: written from its callers (one class; Aop named it too, its callers all import SystemObject).
using System;

namespace Ufida.T.EAP.SystemObject
{
    public class UserDefineItemInfo
    {
        public dynamic FieldName { get; set; }
        public string ValueFrom { get; set; }
        public string VoucherIDs { get; set; }

        public bool Visible { get; set; }
        public bool IsDecimal { get; set; }
        public dynamic Precision { get; set; }
        public string Title { get; set; }

        public bool beUsed { get; set; }
        public bool Apply { get; set; }
        public string RefLinkField { get; set; }
        public object OriginalTitle { get; set; }
        public string FieldType { get; set; }
        public string DefaultValue { get; set; }
        public bool IsPublic { get; set; }
        public object CtlID { get; set; }
        public bool AllowNone { get; set; }
        public bool EditReadOnly { get; set; }
        public string Expression { get; set; }
        public int MaxLength { get; set; }
        public object EnumName { get; set; }
        public object RefDTOName { get; set; }
        public object RefShowField { get; set; }
        public string UserPrompt { get; set; }
        public string ExpressionTips { get; set; }
        public object VoucherNames { get; set; }
        public string TabPageName { get; set; }
        public dynamic ID { get; set; }
        public int Width { get; set; }
        public bool RecordValue { get; set; }
        public bool IsExtend { get; set; }
        public object ExtUserDefselectedIdsTypes { get; set; }
        public int Type { get; set; }
    }
}
