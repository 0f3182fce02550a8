// Stand-in for Ufida.T.MP.DTO.SCMEnum, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class SCMEnum
    {
        public static dynamic QMFirstQualityInspectionState { get; set; }
        public static dynamic ProcessModeType { get; set; }
        public static dynamic BusiTypeIDEnum { get; set; }
        public static dynamic QMFirstItemInspectionControlType { get; set; }
        public static dynamic WarehouseType { get; set; }
        public static dynamic QTStyle { get; set; }
        public static dynamic InProductionType { get; set; }

        public static Ufida.T.EAP.Domains.EnumItem GetEnumValue(string p0, string p1)
        {
            throw new NotImplementedException();
        }
    }
}
