// Stand-in for Ufida.T.SA.DTO.OperationType, which no part holds: the operations on a voucher that credit follows, each
// the item of the enumeration OperationType whose code is its name (as SCMEnum.GetEnumValue gives it).
using System;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.DTO
{
    public class OperationType
    {
        public static Ufida.T.EAP.Domains.EnumItem Add { get; set; } = SCMEnum.GetEnumValue("OperationType", "Add");
        public static Ufida.T.EAP.Domains.EnumItem Edit { get; set; } = SCMEnum.GetEnumValue("OperationType", "Edit");
        public static Ufida.T.EAP.Domains.EnumItem Delete { get; set; } = SCMEnum.GetEnumValue("OperationType", "Delete");
        public static Ufida.T.EAP.Domains.EnumItem Audit { get; set; } = SCMEnum.GetEnumValue("OperationType", "Audit");
        public static Ufida.T.EAP.Domains.EnumItem UnAudit { get; set; } = SCMEnum.GetEnumValue("OperationType", "UnAudit");
        public static Ufida.T.EAP.Domains.EnumItem Close { get; set; } = SCMEnum.GetEnumValue("OperationType", "Close");
        public static Ufida.T.EAP.Domains.EnumItem Open { get; set; } = SCMEnum.GetEnumValue("OperationType", "Open");
    }
}
