// Stand-in for Ufida.T.SA.DTO.RefundDifferenceFlag, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class RefundDifferenceFlag
    {
        public static dynamic Normal { get; set; }
        public static dynamic RefundDifference { get; set; }
    }
}
