// Stand-in for Ufida.T.SA.DTO.RefundDifferenceFlag, which no part holds: whether a sales line is a normal one or a
// refund of a price difference, each the item of the enumeration RefundDifferenceFlag of its code (written from its callers).
using System;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.DTO
{
    public class RefundDifferenceFlag
    {
        public static dynamic Normal { get; set; } = SCMEnum.GetEnumValue("RefundDifferenceFlag", "00");
        public static dynamic RefundDifference { get; set; } = SCMEnum.GetEnumValue("RefundDifferenceFlag", "01");
    }
}
