// Stand-in for Ufida.T.SA.DTO.OperationType, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class OperationType
    {
        public static dynamic Add { get; set; }
        public static dynamic Edit { get; set; }
        public static dynamic Delete { get; set; }
        public static dynamic Audit { get; set; }
        public static dynamic UnAudit { get; set; }
        public static dynamic Close { get; set; }
        public static dynamic Open { get; set; }
    }
}
