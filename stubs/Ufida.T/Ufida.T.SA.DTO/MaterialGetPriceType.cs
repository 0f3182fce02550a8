// Stand-in for Ufida.T.SA.DTO.MaterialGetPriceType, which no part holds: which cost a gross profit is reckoned at (the
// inventory's reference cost or its latest cost), each the item of the enumeration MaterialGetPriceType of its code.
using System;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.DTO
{
    public class MaterialGetPriceType
    {
        public static dynamic ConsultCost { get; set; } = SCMEnum.GetEnumValue("MaterialGetPriceType", "00");
        public static dynamic LastCost { get; set; } = SCMEnum.GetEnumValue("MaterialGetPriceType", "01");
    }
}
