// Stand-in for Ufida.T.SA.DTO.OperationType, which no part holds: the operations on a voucher that credit follows, each
// the item of the enumeration OperationType whose code is its name (as SCMEnum.GetEnumValue gives it).
using System;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.DTO
{
    public class OperationType
    {
        public static dynamic Add { get; set; } = SCMEnum.GetEnumValue("OperationType", "Add");
        public static dynamic Edit { get; set; } = SCMEnum.GetEnumValue("OperationType", "Edit");
        public static dynamic Delete { get; set; } = SCMEnum.GetEnumValue("OperationType", "Delete");
        public static dynamic Audit { get; set; } = SCMEnum.GetEnumValue("OperationType", "Audit");
        public static dynamic UnAudit { get; set; } = SCMEnum.GetEnumValue("OperationType", "UnAudit");
        public static dynamic Close { get; set; } = SCMEnum.GetEnumValue("OperationType", "Close");
        public static dynamic Open { get; set; } = SCMEnum.GetEnumValue("OperationType", "Open");
    }
}
